// Stand-in for the maker's PWUtil.WPF library: base of the program's windows.
using System.Windows;
using PWUtil.WPF.Classes.General;

namespace PWUtil.WPF.Windows
{
    /// <summary>
    /// A window whose registered elements take their texts from the language (see clsTranslateList).
    /// </summary>
    public class wndBaseWpf : Window
    {
        private readonly clsTranslateList m_TranslateList;

        public wndBaseWpf()
        {
            m_TranslateList = new clsTranslateList(this);
        }

        public void AddTranslateControl(FrameworkElement element)
        {
            m_TranslateList.Add(element);
        }

        public virtual void SetLanguage(PWUtil.Language.Classes.Language language)
        {
            m_TranslateList.SetLanguage(language);
        }
    }
}
