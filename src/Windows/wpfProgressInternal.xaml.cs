using System;
using System.ComponentModel;
using System.Windows;
using PWUtil5;
using PWUtil.WPF.Classes.General;
using PWUtil.WPF.Windows;
using QuaneVel.Classes.ViewModel;

namespace QuaneVel.Windows
{
    /// <summary>
    /// Modal progress dialog: starts an asynchronous action, shows the resources' title and state
    /// texts until it completes, and returns the action's result. Cancel is offered only when a
    /// cancel function is given; when that function agrees, the dialog returns the default result.
    /// </summary>
    public partial class wpfProgressInternal : wndBaseWpf
    {
        private Func<object[], AsyncCallback, object, IAsyncResult> m_BeginAction;
        private Func<bool> m_CancelAction;
        private object[] m_Args;
        private IAsyncResult m_AsyncResult;
        private bool m_Done;
        private bool m_Cancelled;

        public static object FactoryShowDialog(Window owner, clsProgressWindowResources resources,
            Func<object[], AsyncCallback, object, IAsyncResult> beginaction, Func<IAsyncResult, object> endaction,
            Func<bool> cancelaction = null, object defresult = null, params object[] args)
        {
            var wnd = new wpfProgressInternal(resources, beginaction, cancelaction, args);
            if (owner != null && owner.IsVisible)
            {
                wnd.Owner = owner;
            }
            else
            {
                wnd.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            wnd.ShowDialog();
            if (owner != null) clsWPFWindowHelper.BringWindowToFront(owner);

            if (wnd.m_Cancelled || wnd.m_AsyncResult == null)
            {
                return defresult;
            }
            // The end action returns the result or rethrows the action's error.
            return endaction(wnd.m_AsyncResult);
        }

        private wpfProgressInternal(clsProgressWindowResources resources, Func<object[], AsyncCallback, object, IAsyncResult> beginaction,
            Func<bool> cancelaction, object[] args)
        {
            InitializeComponent();
            AddTranslateControl(btCancel);
            SetLanguage(((QuaneVelNetWPF.App)Application.Current).MainLanguage);
            m_BeginAction = beginaction;
            m_CancelAction = cancelaction;
            m_Args = args;
            DataContext = new clsVMProgressInternal(resources, cancelaction != null);
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            clsWindowHelper.RemoveIcon(this);
            clsWindowHelper.RemoveCloseButton(this);
        }

        /// <summary>
        /// The action starts once the dialog is on screen. An action that completes inline (on the
        /// GUI thread) closes the dialog at once.
        /// </summary>
        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            if (m_AsyncResult == null)
            {
                m_AsyncResult = m_BeginAction(m_Args, Action_Completed, null);
                if (m_AsyncResult == null || m_AsyncResult.IsCompleted)
                {
                    Finish();
                }
            }
        }

        /// <summary>
        /// The completion callback may come from any thread.
        /// </summary>
        private void Action_Completed(IAsyncResult result)
        {
            Dispatcher.BeginInvoke(new Action(Finish));
        }

        private void Finish()
        {
            if (!m_Done)
            {
                m_Done = true;
                Close();
            }
        }

        /// <summary>
        /// The dialog can only be closed by the action completing or by an agreed cancel.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = !m_Done;
            base.OnClosing(e);
        }

        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            if (m_CancelAction != null && m_CancelAction())
            {
                m_Cancelled = true;
                Finish();
            }
        }
    }
}
