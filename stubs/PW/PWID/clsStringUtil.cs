// Stand-in for the maker's PWID library: string helpers.
namespace PWID
{
    public static class clsStringUtil
    {
        /// <summary>
        /// Cuts the text before the first separator off text and returns it; text keeps what follows the
        /// separator. Without a separator the whole text is returned and text becomes empty.
        /// E.g. text "Drv|Drv.ctrlUI", separator "|" returns "Drv" and leaves "Drv.ctrlUI".
        /// </summary>
        public static string NextString(ref string text, string separator)
        {
            string result;
            int pos = text.IndexOf(separator, System.StringComparison.Ordinal);
            if (pos < 0)
            {
                result = text;
                text = "";
            }
            else
            {
                result = text.Substring(0, pos);
                text = text.Substring(pos + separator.Length);
            }

            return result;
        }
    }
}
