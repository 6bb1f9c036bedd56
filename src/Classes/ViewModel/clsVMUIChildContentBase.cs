/*
 * Base for view models shown as child content. Each subclass supplies a Title, and calling CloseUI
 * forwards to the close callback that the hosting container registers through SetCloseUICallback.
 */
using System;

namespace QuaneVel.Classes.ViewModel
{
    public abstract class clsVMUIChildContentBase : clsViewModelBase
    {
        #region "Members"
        Func<Boolean> m_CloseUICallback = null;
        #endregion "Members"
        #region "Constructors"
        public clsVMUIChildContentBase()
            : base()
        {
        }
        #endregion "Constructors"
        #region "Destructors"
        protected override Boolean Dispose(Boolean disposing)
        {
            // The callback is dropped on dispose to release the reference to the host. Any later
            // CloseUI call then throws.
            this.m_CloseUICallback = null;
            return base.Dispose(disposing);
        }
        #endregion "Destructors"
        #region "Properties"
        public abstract String Title { get; }
        #endregion "Properties"
        #region "Public Methods"
        /// <summary>
        /// The callback's Boolean result is discarded. Without a callback this throws
        /// InvalidOperationException.
        /// </summary>
        protected void CloseUI()
        {
            if (this.m_CloseUICallback != null)
            {
                this.m_CloseUICallback();
            }
            else
            {
                throw new InvalidOperationException("No close callback has been set.");
            }
        }
        public void SetCloseUICallback(Func<Boolean> callback)
        {
            this.m_CloseUICallback = callback;
        }
        #endregion "Public Methods"
    }
}
