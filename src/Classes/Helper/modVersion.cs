using System;
using System.IO;
using PWUtil5;

namespace QuaneVel
{
    /// <summary>
    /// Reads the product's version description from the plain file QuaneVelVersion.txt that is
    /// shipped next to the program: one "key=value" per line (keys without case), lines starting
    /// with ';' are comments.
    /// </summary>
    public static class modVersion
    {
        private const string CVERSIONFILE = "QuaneVelVersion.txt";

        public struct QuaneVelVersion
        {
            public string version;
            public string typ;
            public string patch;
            public string company;
            public string contact;
            /// <summary>
            /// The company text of the splash window.
            /// </summary>
            public string companymainscreen;
            /// <summary>
            /// 0 hides the start page's template list.
            /// </summary>
            public int StartWidgetTemplateMode;
        }

        /// <summary>
        /// Fills the description from the version file in the folder (empty: the program's
        /// folder). A missing file or key leaves texts empty and shows the template list.
        /// </summary>
        public static void LoadVersion(ref QuaneVelVersion pwversion, string path = "")
        {
            pwversion = new QuaneVelVersion
            {
                version = "", typ = "", patch = "", company = "", contact = "", companymainscreen = "",
                StartWidgetTemplateMode = 1
            };
            var filename = Path.Combine(string.IsNullOrEmpty(path) ? GlobalConsts.GetApplicationPath() : path, CVERSIONFILE);
            if (!File.Exists(filename))
            {
                return;
            }

            foreach (var line in File.ReadAllLines(filename))
            {
                var pos = line.IndexOf('=');
                if (line.TrimStart().StartsWith(";") || pos < 0)
                {
                    continue;
                }

                var value = line.Substring(pos + 1).Trim();
                switch (line.Substring(0, pos).Trim().ToUpperInvariant())
                {
                    case "VERSION": pwversion.version = value; break;
                    case "TYP": pwversion.typ = value; break;
                    case "PATCH": pwversion.patch = value; break;
                    case "COMPANY": pwversion.company = value; break;
                    case "CONTACT": pwversion.contact = value; break;
                    case "COMPANYMAINSCREEN": pwversion.companymainscreen = value; break;
                    case "STARTWIDGETTEMPLATEMODE":
                        int mode;
                        if (int.TryParse(value, out mode))
                        {
                            pwversion.StartWidgetTemplateMode = mode;
                        }
                        break;
                }
            }
        }
    }
}
