using System;
using System.Windows;
using PWUtil.WPF.Classes.Action;
using PWUtil5;
using QuaneVel.Windows;

namespace QuaneVel.Classes.Actions
{
    /// <summary>
    /// An action that does its work through the core and then, only when that succeeded, calls the
    /// caller back (e.g. the start page closes itself). Errors are shown, not passed on.
    /// </summary>
    public abstract class clsActionCore : clsAction
    {
        private readonly Action<clsAction> m_Callback;

        protected clsActionCore(string name, string defaulttext, string imagename, Action<clsAction> callback)
            : base(name, defaulttext, imagename, Execute, true)
        {
            m_Callback = callback;
        }

        protected static QuaneVelNetWPF.App App => (QuaneVelNetWPF.App)Application.Current;

        /// <summary>
        /// Does the work; true when it succeeded.
        /// </summary>
        protected abstract bool DoAction();

        /// <summary>
        /// Runs a core action behind the modal progress dialog, which keeps the GUI thread free for
        /// the dialogs the core shows meanwhile (file selection, save question), and returns its
        /// result; a failed action rethrows its error.
        /// </summary>
        protected static bool RunCoreAction(Func<AsyncCallback, IAsyncResult> begin, Func<IAsyncResult, bool> end)
        {
            return true.Equals(wpfProgressInternal.FactoryShowDialog(Application.Current.MainWindow, null,
                (args, callback, state) => begin(callback), ar => end(ar)));
        }

        private static void Execute(clsAction action)
        {
            try
            {
                PWDebug.TraceIn();
                var coreaction = (clsActionCore)action;
                if (coreaction.DoAction() && coreaction.m_Callback != null)
                {
                    coreaction.m_Callback(coreaction);
                }

                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }
    }
}
