using System;
using System.ComponentModel;
using System.Windows;
using PWUtil.Language.Classes;
using PWUtil.WPF.Windows;
using PWUtil5;
using QuaneVel.Classes.ViewModel;
using QuaneVel.Controls;

namespace QuaneVel.Windows
{
    /// <summary>
    /// Main window: shows the main content of clsVMWndMain and takes its window style. Without a
    /// window frame (seamless main window) it stays borderless whatever the content asks for.
    /// </summary>
    public partial class wpfMain : wndBaseWpf
    {
        private readonly bool m_WindowFrame;

        public wpfMain(bool windowframe)
        {
            m_WindowFrame = windowframe;
            InitializeComponent();
            ViewModel = new clsVMWndMain();
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            DataContext = ViewModel;
            ApplyWindowStyle();
        }

        public clsVMWndMain ViewModel { get; private set; }

        public override void SetLanguage(Language language)
        {
            base.SetLanguage(language);
            ViewModel.SetLanguage(language);
        }

        /// <summary>
        /// The exclusive add-in asks for no border; there the window keeps its frame unless it was
        /// started seamless. Other contents get the style they ask for.
        /// </summary>
        private void ApplyWindowStyle()
        {
            if (!m_WindowFrame)
                WindowStyle = WindowStyle.None;
            else if (ViewModel.MainContent is ctrlMainCntExclusivAddin)
                WindowStyle = WindowStyle.SingleBorderWindow;
            else
                WindowStyle = ViewModel.WindowStyle;
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "WindowStyle")
            {
                ApplyWindowStyle();
            }
        }

        /// <summary>
        /// Closing closes the project through the view model; a refused close keeps the window open.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            try
            {
                e.Cancel = !ViewModel.TryClose();
            }
            catch (Exception ex)
            {
                // A failed close (e.g. the project could not be saved) keeps the window open.
                PWDebug.ShowException(ex);
                e.Cancel = true;
            }
            base.OnClosing(e);
        }
    }
}
