using System.Windows;
using PWID.Enumerations;
using PWUtil.WPF.Windows;
using QuaneVel.Classes.ViewModel;

namespace QuaneVel.Windows
{
    /// <summary>
    /// Asks whether changed parameters are kept: Yes, No, Cancel and Help on clsVMParameterChanged.
    /// </summary>
    public partial class wpfParameterChanged : wndBaseWpf
    {
        private readonly clsVMParameterChanged m_Viewmodel = new clsVMParameterChanged();

        /// <summary>
        /// Returns MB_Yes or MB_No as chosen; Cancel or closing the window returns MB_Cancel.
        /// </summary>
        public static QuaneVelEnumMessageReturn FactoryShowDialog(Window owner)
        {
            var wnd = new wpfParameterChanged();
            wnd.Owner = owner;
            wnd.ShowDialog();
            return wnd.m_Viewmodel.ReturnValue;
        }

        private wpfParameterChanged()
        {
            InitializeComponent();
            AddTranslateControl(this);
            AddTranslateControl(lblText);
            AddTranslateControl(btYes);
            AddTranslateControl(btNo);
            AddTranslateControl(btCancel);
            AddTranslateControl(btHelp);
            SetLanguage(((QuaneVelNetWPF.App)Application.Current).MainLanguage);
            DataContext = m_Viewmodel;
        }

        /// <summary>
        /// Runs before the button's command, which sets the answer before ShowDialog returns.
        /// </summary>
        private void btClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
