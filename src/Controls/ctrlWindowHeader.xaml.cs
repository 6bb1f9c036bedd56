/*
 * Window header with address, channel and device-type labels and the collapsed and expanded
 * advanced-view buttons, all registered for translation. It creates its own clsVMWindowHeader and
 * sets it as DataContext, rather than receiving a view model through a base constructor.
 */
using System.Windows;
using System.Windows.Markup;
using QuaneVel.Classes.ViewModel;
using QuaneVelNetWPF;
using PWID.Enumerations;
using PWID.Interfaces;
using PWUtil5;

namespace QuaneVel.Controls
{
    /// <summary>
    /// Interaction logic for ctrlWindowHeader.xaml
    /// </summary>
    public partial class ctrlWindowHeader : PWUtil.WPF.Controls.ctrlBaseWpf
    {
        #region default ctor
        public ctrlWindowHeader()
        {
            InitializeComponent();

            AddTranslateControl(lblAddress);
            AddTranslateControl(lblChannel);
            AddTranslateControl(lblDeviceType);
            AddTranslateControl(btAdvancedViewCollapsed);
            AddTranslateControl(btAdvancedViewExpanded);
            // The main language is applied only when the running application is this program's
            // App, so the control can still be built under another Application type.
            if (System.Windows.Application.Current is App)
            {
                SetLanguage(((App)System.Windows.Application.Current).MainLanguage);
            }
            m_ViewModel = new clsVMWindowHeader();
            DataContext = m_ViewModel;
        }
        #endregion

        #region properties
        public clsVMWindowHeader ViewModel
        { get{ return m_ViewModel;} }
        private clsVMWindowHeader m_ViewModel;

        #endregion

    }
}
