// Stand-in for the maker's PWUtil.Language library: the texts of the user interface in the chosen language.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using PWUtil5;

namespace PWUtil.Language.Classes
{
    /// <summary>
    /// One language file: "<prefix>.<FileExtension>" in the application folder.
    /// </summary>
    public class LanguageDescription
    {
        public LanguageDescription(string name, int lcid, string fileextension, string helpfile)
        {
            Name = name;
            LCID = lcid;
            FileExtension = fileextension;
            Helpfile = helpfile;
        }

        public string Name { get; private set; }

        public int LCID { get; private set; }

        public string FileExtension { get; private set; }

        public string Helpfile { get; private set; }
    }

    /// <summary>
    /// Reads texts by section and key from the language files "<prefix>.<ext>" of a folder. A file is
    /// INI-like: "[Section]" lines, then "key=text" lines. Its [Language] section names the language
    /// (Name, LCID, Helpfile). A text missing in the file is the default text the caller gives.
    /// </summary>
    public class Language
    {
        private const string CLNGSECTION = "Language";

        private readonly string m_Path;
        private readonly string m_Prefix;
        private readonly List<LanguageDescription> m_LanguageList = new List<LanguageDescription>();
        private Dictionary<string, Dictionary<string, string>> m_Texts = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// Lists the language files of path; the default language is listed even without a file.
        /// It is selected until SetLanguage chooses another one.
        /// </summary>
        public Language(string path, string prefix, string defaultextension, string defaultname, int defaultlcid)
        {
            m_Path = path;
            m_Prefix = prefix;
            if (Directory.Exists(path))
            {
                foreach (string filename in Directory.GetFiles(path, prefix + ".*"))
                {
                    string extension = clsFile.GetExtension(filename);
                    Dictionary<string, string> header;
                    clsInifile.ReadFile(filename).TryGetValue(CLNGSECTION, out header);
                    header = header ?? new Dictionary<string, string>();
                    string name;
                    string lcid;
                    string helpfile;
                    int number;
                    m_LanguageList.Add(new LanguageDescription(
                        header.TryGetValue("Name", out name) ? name : extension,
                        header.TryGetValue("LCID", out lcid) && int.TryParse(lcid, out number) ? number : 0,
                        extension,
                        header.TryGetValue("Helpfile", out helpfile) ? helpfile : ""));
                }
            }
            SelectedLanguage = Find(d => string.Equals(d.FileExtension, defaultextension, StringComparison.OrdinalIgnoreCase));
            if (SelectedLanguage == null)
            {
                SelectedLanguage = new LanguageDescription(defaultname, defaultlcid, defaultextension, "");
                m_LanguageList.Add(SelectedLanguage);
            }
            Load();
        }

        /// <summary>
        /// A copy with the same folder, languages and selection; choosing a language on the copy
        /// leaves the original as it is.
        /// </summary>
        public Language(Language source)
        {
            m_Path = source.m_Path;
            m_Prefix = source.m_Prefix;
            m_LanguageList.AddRange(source.m_LanguageList);
            m_Texts = source.m_Texts;
            SelectedLanguage = source.SelectedLanguage;
        }

        public ReadOnlyCollection<LanguageDescription> LanguageList
        {
            get { return m_LanguageList.AsReadOnly(); }
        }

        public LanguageDescription SelectedLanguage { get; private set; }

        /// <summary>
        /// The help file of the selected language, relative to the application folder.
        /// </summary>
        public string Helpfile
        {
            get { return SelectedLanguage.Helpfile; }
        }

        /// <summary>
        /// Selects the language of the file with this extension; an unknown extension keeps the
        /// current language.
        /// </summary>
        public void SetLanguage(string fileextension)
        {
            Select(Find(d => string.Equals(d.FileExtension, fileextension, StringComparison.OrdinalIgnoreCase)));
        }

        public void SetLanguageLCID(int lcid)
        {
            Select(Find(d => d.LCID == lcid));
        }

        /// <summary>
        /// The text of key in the section, else the default text; fill items replace %s1, %s2, ...
        /// </summary>
        public string GetString(string section, string key, string defaulttext, params string[] fillitems)
        {
            Dictionary<string, string> entries;
            string text;
            return FillString(m_Texts.TryGetValue(section, out entries) && entries.TryGetValue(key, out text) ? text : defaulttext, fillitems);
        }

        /// <summary>
        /// Replaces %s1, %s2, ... in the text with the fill items in their order.
        /// </summary>
        public static string FillString(string text, params string[] fillitems)
        {
            // From the last to the first, so %s1 does not eat the start of %s10.
            for (int i = fillitems.Length; i >= 1; i--)
            {
                text = text.Replace("%s" + i, fillitems[i - 1]);
            }
            return text;
        }

        private LanguageDescription Find(Predicate<LanguageDescription> match)
        {
            return m_LanguageList.Find(match);
        }

        private void Select(LanguageDescription language)
        {
            if (language != null)
            {
                SelectedLanguage = language;
                Load();
            }
        }

        private void Load()
        {
            m_Texts = clsInifile.ReadFile(Path.Combine(m_Path, m_Prefix + "." + SelectedLanguage.FileExtension));
        }
    }
}
