/*
 * Base for main content views: the view model passed in becomes the data context, gets a reference
 * to this control once it is loaded, and receives every language change.
 */
using QuaneVel.Classes.ViewModel;
using PWUtil.Language.Classes;
using PWUtil.WPF.Controls;

namespace QuaneVel.Controls;

/// <summary>
/// Basis Control für wQuaneVelFraneMainCnt<br />
/// Von den einzelnen ViewModels werden die WPF-Controls hier hinzugeladen.
/// </summary>
public class ctrlMainCnt : ctrlBaseWpf
{
    public ctrlMainCnt(clsVMMainCnt viewmodel)
    {
        ViewModel = viewmodel;
        DataContext = ViewModel;
    }

    public clsVMMainCnt ViewModel { get; private set; }

    protected override void OnLoaded()
    {
        base.OnLoaded();
        if (ViewModel != null)
        {
            ViewModel.SetMainCntCtrl(this);
        }
    }

    /// <summary>
    /// Returns true by default, so a derived view without close checks lets the window close.
    /// </summary>
    internal virtual bool PrepareClose()
    {
        return true;
    }

    public override void SetLanguage(Language language)
    {
        base.SetLanguage(language);
        if (ViewModel != null)
        {
            ViewModel.SetLanguage(language);
        }
    }
}
