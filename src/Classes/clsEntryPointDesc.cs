using System;
using PWID.Enumerations;

namespace QuaneVel
{
    /// <summary>
    /// An entry point (/EP=) names an add-in user interface in one value:
    /// "AddinId|UiTyp|UiTypInfo|Template|EpaProfile|WindowType". Missing trailing parts are empty.
    /// UiTyp may be the number or the name of a QuaneVelEnumUserinterfaceType ("About", "3");
    /// it is kept as the number, and stays null when it is neither, so that the later /UITYPE
    /// check reports it as invalid.
    /// </summary>
    public class clsEntryPointDesc
    {
        public clsEntryPointDesc(string entrypoint)
        {
            var parts = (entrypoint ?? "").Split('|');
            AddinId = Part(parts, 0);
            UiTypInfo = Part(parts, 2);
            Template = Part(parts, 3);
            EpaProfile = Part(parts, 4);
            WindowType = Part(parts, 5);
            QuaneVelEnumUserinterfaceType uityp;
            if (Enum.TryParse(Part(parts, 1), true, out uityp))
            {
                UiTyp = (int)uityp;
            }
        }

        public string AddinId { get; private set; }

        public int? UiTyp { get; private set; }

        public string UiTypInfo { get; private set; }

        public string Template { get; private set; }

        public string EpaProfile { get; private set; }

        public string WindowType { get; private set; }

        private static string Part(string[] parts, int index)
        {
            return index < parts.Length ? parts[index].Trim() : "";
        }
    }
}
