using System.Diagnostics;
using System.IO;
using PWUtil.Language.Classes;

namespace QuaneVel
{
    /// <summary>
    /// Opens the help file of the current language and the licence information, both in the
    /// program's folder; a missing file is reported to the user instead.
    /// </summary>
    public static class clsHelp
    {
        private const string CLNGSECTION = "clsHelp";
        private const string CLICENCEFILE = "Licence.txt";

        private static QuaneVelNetWPF.App App => (QuaneVelNetWPF.App)System.Windows.Application.Current;

        /// <summary>
        /// The same file the parameter-changed dialog opens at its help topic.
        /// </summary>
        private static string HelpFile => App.PWApp.PWPO.SystemInformation.Path + App.MainLanguage.Helpfile;

        /// <summary>
        /// True when the help file exists; otherwise the user is told and false is returned.
        /// </summary>
        public static bool CheckHelp()
        {
            return CheckFile(HelpFile, "HelpNotFound", "The help file %s1 was not found.");
        }

        public static void ShowHelp()
        {
            if (CheckHelp())
            {
                System.Windows.Forms.Help.ShowHelp(null, HelpFile);
            }
        }

        /// <summary>
        /// Opens the licence information with the program Windows assigns to it.
        /// </summary>
        public static void ShowLicenceInfo()
        {
            var filename = App.PWApp.PWPO.SystemInformation.Path + CLICENCEFILE;
            if (CheckFile(filename, "LicenceNotFound", "The licence information %s1 was not found."))
            {
                Process.Start(filename);
            }
        }

        private static bool CheckFile(string filename, string textkey, string defaulttext)
        {
            var result = File.Exists(filename);
            if (!result)
            {
                App.MessageBox(Language.FillString(App.MainLanguage.GetString(CLNGSECTION, textkey, defaulttext), new[] { filename }));
            }

            return result;
        }
    }
}
