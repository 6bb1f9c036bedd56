using System.Windows;
using System.Windows.Controls;
using QuaneVel.Classes.ViewModel;
using PWID.Classes;
using PWID.Enumerations;
using PWID.Exceptions;
using PWID.Interfaces;
using PWID.Resource;

namespace QuaneVel.Controls
{
    /// <summary>
    /// BaseClass for all QuaneVel Content
    /// </summary>
    public class ctrlBaseUIWpf : PWUtil.WPF.Controls.ctrlBaseWpf
    {
        #region default ctor
        /// <summary>
        /// Defautl ctor
        /// </summary>
        public ctrlBaseUIWpf(): base()
        {
            ;
        }
        /// <summary>
        /// inital ctor
        /// </summary>
        /// <param name="viewmodel"></param>
        public ctrlBaseUIWpf(QuaneVel.Classes.ViewModel.clsVMBaseUI viewmodel) : base()
        {
            // Sets the view model through SetViewmodel so it is linked to this control and used as
            // DataContext.
            SetViewmodel(viewmodel);
        }
        #endregion

        /// <summary>
        /// sets ViewModel 
        /// </summary>
        /// <param name="viewmodel"></param>
        public void SetViewmodel(clsVMBaseUI viewmodel)
        {
            m_ViewModel = viewmodel;
            if (viewmodel != null)
            {
                // The view model gets a reference to this control before binding starts.
                viewmodel.SetUI(this);
            }
            DataContext = m_ViewModel;
        }

        /// <summary>
        /// Passes the language on to the view model, which the base call does not reach.
        /// </summary>
        public override void SetLanguage(PWUtil.Language.Classes.Language language)
        {
            base.SetLanguage(language);
            if (m_ViewModel != null)
            {
                m_ViewModel.SetLanguage(language);
            }
        }

        #region properties
        /// <summary>
        /// Getter for ViewModel
        /// </summary>
        public clsVMBaseUI ViewModel
        { get { return m_ViewModel; } }
        private clsVMBaseUI m_ViewModel;
        #endregion

    }
}
