// Stand-in for the maker's PWUtil.WPF library: the texts of a window or control that follow the language.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using PWUtil.WPF.Controls;
using LanguageTexts = PWUtil.Language.Classes.Language;

namespace PWUtil.WPF.Classes.General
{
    /// <summary>
    /// Texts of registered elements, read from the language section named after the owner's class:
    /// the owner window's title under key "Title", an element's text or content under its Name, a
    /// grid column's header under "gridname.column" (column = its sort member path, else its
    /// index). A nested ctrlBaseWpf translates itself. The text the element had when registered is
    /// the default; a data-bound title or text is left to its binding.
    /// </summary>
    internal class clsTranslateList
    {
        private readonly FrameworkElement m_Owner;
        private readonly List<System.Action<LanguageTexts, string>> m_Entries = new List<System.Action<LanguageTexts, string>>();
        private readonly List<ctrlBaseWpf> m_Controls = new List<ctrlBaseWpf>();

        public clsTranslateList(FrameworkElement owner)
        {
            m_Owner = owner;
        }

        public void Add(FrameworkElement element)
        {
            if ((element is ctrlBaseWpf control) && (element != m_Owner))
            {
                m_Controls.Add(control);
            }
            else if ((element is Window window) && !BindingOperations.IsDataBound(window, Window.TitleProperty))
            {
                string text = window.Title;
                Add("Title", (language, section) => window.Title = language.GetString(section, "Title", text));
            }
            else if ((element is TextBlock textblock) && !BindingOperations.IsDataBound(textblock, TextBlock.TextProperty))
            {
                string text = textblock.Text;
                Add(element.Name, (language, section) => textblock.Text = language.GetString(section, element.Name, text));
            }
            else if ((element is ContentControl contentcontrol) && (contentcontrol.Content is string text))
            {
                Add(element.Name, (language, section) => contentcontrol.Content = language.GetString(section, element.Name, text));
            }
            else if (element is DataGrid grid)
            {
                for (int i = 0; i < grid.Columns.Count; i++)
                {
                    DataGridColumn column = grid.Columns[i];
                    if (column.Header is string header)
                    {
                        string key = element.Name + "." + (string.IsNullOrEmpty(column.SortMemberPath) ? i.ToString() : column.SortMemberPath);
                        Add(key, (language, section) => column.Header = language.GetString(section, key, header));
                    }
                }
            }
        }

        public void SetLanguage(LanguageTexts language)
        {
            string section = m_Owner.GetType().Name;
            foreach (var translate in m_Entries)
            {
                translate(language, section);
            }
            foreach (ctrlBaseWpf control in m_Controls)
            {
                control.SetLanguage(language);
            }
        }

        private void Add(string key, System.Action<LanguageTexts, string> translate)
        {
            if (!string.IsNullOrEmpty(key))
            {
                m_Entries.Add(translate);
            }
        }
    }
}
