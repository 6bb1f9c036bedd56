using PWID.Interfaces;
using QuaneVel.Classes.ViewModel;

namespace QuaneVel.Interfaces
{
    /// <summary>
    /// Main content that hosts the views the frame shows: App routes ShowUi, CloseUI and the
    /// progress switch of the main window to it.
    /// </summary>
    public interface IChildWindow
    {
        bool ProgressEnabled { get; set; }

        void CloseUi(string hashkey);

        void ShowUi(clsVMBaseUI uiviewmodel, IQuaneVelProjectNode projectnode = null);
    }
}
