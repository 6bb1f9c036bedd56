using System;
using PWID.Interfaces;
using PWUtil5;

namespace QuaneVel.Classes.Data
{
    /// <summary>
    /// One queued action of the async-action dialog: starts its provider, mirrors the provider's
    /// message text and reports Running and then Done (also after a cancel or a failure).
    /// </summary>
    public class clsAsyncActionItem
    {
        private IQuaneVelAsyncActionProvider m_Provider;
        private enumAsyncActionState m_ActionState = enumAsyncActionState.Idle;

        public clsAsyncActionItem(IQuaneVelAsyncActionProvider provider)
        {
            m_Provider = provider;
        }

        public event EventHandler ActionStateChanged;

        public event EventHandler MessageTextChanged;

        public enumAsyncActionState ActionState
        {
            get { return m_ActionState; }
            private set
            {
                m_ActionState = value;
                ActionStateChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public string Caption
        {
            get { return m_Provider.Caption; }
        }

        public string MessageText
        {
            get { return m_Provider.MessageText; }
        }

        /// <summary>
        /// Returns false when the provider does not start; the item then stays Idle.
        /// </summary>
        public bool StartAction()
        {
            bool ret = false;
            try
            {
                PWDebug.TraceIn();
                m_Provider.MessageTextChanged += Provider_MessageTextChanged;
                ActionState = enumAsyncActionState.Running;
                if (m_Provider.BeginAction(clsGuid.GetGuid(false), Action_Callback, null) != null)
                {
                    ret = true;
                }
                else
                {
                    m_Provider.MessageTextChanged -= Provider_MessageTextChanged;
                    m_ActionState = enumAsyncActionState.Idle;
                }
                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                m_Provider.MessageTextChanged -= Provider_MessageTextChanged;
                m_ActionState = enumAsyncActionState.Idle;
                PWDebug.ShowException(ex);
            }
            return ret;
        }

        /// <summary>
        /// Asks the provider to stop; the item reports Done once the provider has ended.
        /// </summary>
        public void CancelAction()
        {
            if (m_ActionState == enumAsyncActionState.Running)
            {
                m_Provider.CancelAction();
            }
        }

        private void Action_Callback(IAsyncResult ar)
        {
            try
            {
                // A failed action is reported to the message list; the queue goes on either way.
                m_Provider.EndAction(ar);
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
            m_Provider.MessageTextChanged -= Provider_MessageTextChanged;
            ActionState = enumAsyncActionState.Done;
        }

        private void Provider_MessageTextChanged(object sender, EventArgs e)
        {
            MessageTextChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
