/*
 * Two small view models: one tied to a WPF window that CloseUI closes, and one that holds a single
 * log entry for an error-details view.
 */
using PWID.Classes;
using PWID.Interfaces;
using PWUtil.Language.Classes;
using PWUtil5;
using PWUtil.WPF.Windows;
using PWUtil.WPF.Classes.General;
using PWUtil.WPF.Classes.ViewModel;

namespace QuaneVel.Classes.ViewModel
{
    public class clsViewModelBaseUIWindow : clsVMBaseUI
    {
        public clsViewModelBaseUIWindow()
            : base()
        {
        }

        public clsViewModelBaseUIWindow(System.Windows.Window wnd)
        {
            this.Wnd = wnd;
        }

        protected override bool Dispose(bool disposing)
        {
            // Drops the window reference so the disposed view model no longer keeps the window
            // reachable.
            this.Wnd = null;

            return base.Dispose(disposing);
        }

        public System.Windows.Window Wnd { get; set; }

        public override void CloseUI()
        {
            // Without a window there is nothing to close, so the call returns quietly.
            if (this.Wnd == null)
            {
                return;
            }
            
            this.Wnd.Close();
        }
    }

    public class clsViewModelErrorDetails : clsVMBaseUI
    {
        public clsViewModelErrorDetails(clsLogListItem erroritem)
        {
            this.ErrorItem = erroritem;
        }

        protected override bool Dispose(bool disposing)
        {
            return base.Dispose(disposing);
        }

        /// <summary>
        /// Set once by the constructor; it may be null if null was passed.
        /// </summary>
        public clsLogListItem ErrorItem { get; private set; }
    }  
}
