/*
 * Shows a modal message box with the requested buttons and returns the one pressed. The
 * constructor shows either OK or Yes and No, adds Cancel for the Cancel variants, and tags each
 * button with its result. It presets the result to the last shown button, which also answers
 * Escape. A click stores that button's tag and closes, so any other way of closing leaves the
 * preset.
 */
using System.Windows;
using System.Windows.Controls;
using PWUtil.WPF.Windows;
using QuaneVel.Classes.ViewModel;
using QuaneVel.Interfaces;

namespace QuaneVel.Windows
{
    /// <summary>
    /// Message box on clsViewModelMessageBox. Closing it without a button counts as its last
    /// button (Cancel, No or OK).
    /// </summary>
    public partial class wpfMessageBox : wndBaseWpf
    {
        private enumMsgBoxResult m_Result;

        public static void FactoryShowMessageBox(Window owner, string text)
        {
            FactoryShowMessageBox(owner, text, enumMsgBoxButtons.OK);
        }

        public static enumMsgBoxResult FactoryShowMessageBox(Window owner, string text, enumMsgBoxButtons buttons)
        {
            var wnd = new wpfMessageBox(text, buttons);
            // A window can own the box only while it is shown.
            if (owner != null && owner.IsVisible)
            {
                wnd.Owner = owner;
            }
            else
            {
                wnd.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            wnd.ShowDialog();
            // The answer comes from m_Result, not from ShowDialog's return value.
            return wnd.m_Result;
        }

        private wpfMessageBox(string text, enumMsgBoxButtons buttons)
        {
            InitializeComponent();
            AddTranslateControl(btOK);
            AddTranslateControl(btYes);
            AddTranslateControl(btNo);
            AddTranslateControl(btCancel);
            SetLanguage(((QuaneVelNetWPF.App)Application.Current).MainLanguage);
            DataContext = new clsViewModelMessageBox(text);

            // Example: YesNoCancel sets both flags, so Yes, No and Cancel show and OK is hidden;
            // OKCancel shows OK and Cancel.
            bool yesno = buttons == enumMsgBoxButtons.YesNo || buttons == enumMsgBoxButtons.YesNoCancel;
            bool cancel = buttons == enumMsgBoxButtons.OKCancel || buttons == enumMsgBoxButtons.YesNoCancel;
            btOK.Visibility = yesno ? Visibility.Collapsed : Visibility.Visible;
            btYes.Visibility = btNo.Visibility = yesno ? Visibility.Visible : Visibility.Collapsed;
            btCancel.Visibility = cancel ? Visibility.Visible : Visibility.Collapsed;
            btOK.Tag = enumMsgBoxResult.OK;
            btYes.Tag = enumMsgBoxResult.Yes;
            btNo.Tag = enumMsgBoxResult.No;
            btCancel.Tag = enumMsgBoxResult.Cancel;

            // Example: YesNo has no Cancel, so No answers Escape and is the preset result.
            Button last = cancel ? btCancel : (yesno ? btNo : btOK);
            last.IsCancel = true;
            m_Result = (enumMsgBoxResult)last.Tag;
            (yesno ? btYes : btOK).IsDefault = true;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The Tag set in the constructor holds this button's result.
            m_Result = (enumMsgBoxResult)((Button)sender).Tag;
            Close();
        }
    }
}
