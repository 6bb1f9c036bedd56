/*
 * Main-content view model for a borderless window that hosts one child control at a time. ShowUi
 * replaces ChildCtrl with the UI of the given view model, and CloseUi clears it; each raises
 * PropertyChanged so the bound view swaps its content. On dispose, the view model of the hosted
 * control is disposed as well when that control is a ctrlBaseUIChildContentWpf.
 */
using System;
using PWID.Classes;
using PWID.Interfaces;
using PWUtil.Language.Classes;
using PWUtil5;
using QuaneVel.Interfaces;
using QuaneVel.Classes.Helper;
using PWUtil.WPF.Classes.General;
using PWUtil.WPF.Classes.ViewModel;
using QuaneVel.Controls;

namespace QuaneVel.Classes.ViewModel
{
    public class clsVMMainCntExclusivAddin : clsVMMainCnt, QuaneVel.Interfaces.IChildWindow
    {
        private System.Windows.Controls.UserControl m_ChildCtrl;
        private bool m_ExitAppFlag;
        private EventHandler<PWID.EventArgs.QuaneVelEventActionBaseArgs> m_WndUnloadDlgt;
        private bool m_ProgressEnabled = true;

        public clsVMMainCntExclusivAddin()
            : base()
        {

            m_WndUnloadDlgt = new EventHandler<PWID.EventArgs.QuaneVelEventActionBaseArgs>(Wnd_UnloadEvent);            
        }

        protected override bool Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only controls of this base type expose a ViewModel to dispose; other controls
                // are left as they are.
                if (this.m_ChildCtrl is ctrlBaseUIChildContentWpf ce)
                {
                    if (ce.ViewModel != null)
                    {
                        ce.ViewModel.Dispose();
                    }
                }
            }
            
            return base.Dispose(disposing);
        }
        public override System.Windows.WindowStyle ParentWindowStyle
        {
            get
            {
                return System.Windows.WindowStyle.None;
            }
        }

        public System.Windows.Controls.UserControl ChildCtrl
        {
            get
            {
                return m_ChildCtrl;
            }
        }

        public bool ExitAppFlag
        {
            get
            {
                return this.m_ExitAppFlag;
            }
        }

        void Wnd_UnloadEvent(object sender, PWID.EventArgs.QuaneVelEventActionBaseArgs e)
        {
            
        }
        
        /// <summary>
        /// A plain flag without change notification.
        /// </summary>
        public bool ProgressEnabled
        {
            get
            {
                return this.m_ProgressEnabled;
            }
            set
            {
                m_ProgressEnabled = value;
            }
        }

        public void CloseUi(string hashkey)
        {
            // Clearing the control and notifying the binding empties the hosted area.
            this.m_ChildCtrl = null;
            OnPropertyChanged("ChildCtrl");
        }

        public void ShowUi(clsVMBaseUI uiviewmodel, IQuaneVelProjectNode projectnode = null)
        {
            // The new control is taken from uiviewmodel.UI, so uiviewmodel must not be null.
            m_ChildCtrl = uiviewmodel.UI;
            OnPropertyChanged("ChildCtrl");
        }
    }
}
