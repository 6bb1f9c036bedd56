// Stand-in for the maker's PWUtil5 library: tolerant conversions of stored texts.
using System;
using System.ComponentModel;

namespace PWUtil5
{
    public static class ToolFunctions
    {
        /// <summary>
        /// The number in the text; on failure the default, with the reason in error.
        /// </summary>
        public static int ToInt(string text, int defaultvalue, ref Exception error)
        {
            try
            {
                return int.Parse(text.Trim(), System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                error = ex;
                return defaultvalue;
            }
        }

        /// <summary>
        /// The member named by the text (case-insensitive), or the default when there is none.
        /// </summary>
        public static T ParseEnum<T>(string text, T defaultvalue) where T : struct
        {
            T value;
            return Enum.TryParse(text, true, out value) && Enum.IsDefined(typeof(T), value) ? value : defaultvalue;
        }
    }

    public static class EnumExtension
    {
        /// <summary>
        /// The text of the member's Description attribute, or the member name without one.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var attributes = field == null ? null : (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);
            return (attributes != null) && (attributes.Length > 0) ? attributes[0].Description : value.ToString();
        }
    }
}
