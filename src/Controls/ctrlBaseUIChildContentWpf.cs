using PWUtil.Language.Classes;
using PWUtil.WPF.Controls;
using QuaneVel.Classes.ViewModel;

namespace QuaneVel.Controls
{
    /// <summary>
    /// Base for child contents shown in a fullscreen container (start page, message list): the view
    /// model becomes the data context and receives every language change.
    /// </summary>
    public class ctrlBaseUIChildContentWpf : ctrlBaseWpf
    {
        public ctrlBaseUIChildContentWpf(clsVMUIChildContentBase viewmodel)
        {
            ViewModel = viewmodel;
            DataContext = viewmodel;
        }

        public clsVMUIChildContentBase ViewModel { get; private set; }

        public override void SetLanguage(Language language)
        {
            base.SetLanguage(language);
            if (ViewModel != null)
            {
                ViewModel.SetLanguage(language);
            }
        }
    }
}
