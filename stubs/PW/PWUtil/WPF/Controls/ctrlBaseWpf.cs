// Stand-in for the maker's PWUtil.WPF library: base of the program's WPF controls.
using System.Windows;
using System.Windows.Controls;
using PWUtil.WPF.Classes.General;

namespace PWUtil.WPF.Controls
{
    /// <summary>
    /// A user control whose registered elements take their texts from the language (see
    /// clsTranslateList); OnLoaded runs each time the control is loaded.
    /// </summary>
    public class ctrlBaseWpf : UserControl
    {
        private readonly clsTranslateList m_TranslateList;

        public ctrlBaseWpf()
        {
            m_TranslateList = new clsTranslateList(this);
            Loaded += (sender, e) => OnLoaded();
        }

        public void AddTranslateControl(FrameworkElement element)
        {
            m_TranslateList.Add(element);
        }

        public virtual void SetLanguage(PWUtil.Language.Classes.Language language)
        {
            m_TranslateList.SetLanguage(language);
        }

        protected virtual void OnLoaded()
        {
        }
    }
}
