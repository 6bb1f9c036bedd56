using System;
using System.ComponentModel;
using System.Windows;
using PWID.Enumerations;
using PWID.EventArgs;
using PWID.Interfaces;
using QuaneVel.Controls;

namespace QuaneVel.Windows
{
    /// <summary>
    /// Generic dialog for a window the core requests: hosts the requested user interface in an
    /// embedded container, takes over its caption, reports when it is on screen and unloads the
    /// control when it closes.
    /// </summary>
    public partial class wpfQuaneVelDialog : wndPWBaseWindow
    {
        private readonly ctrlEmbeddedWPFControlContainer m_Container;
        private EventHandler<QuaneVelEventWindowArgs> m_WindowloadedCallback;

        public wpfQuaneVelDialog(IQuaneVelDescriptor source, QuaneVelEnumUserinterfaceType uityp, string uitypinfo,
            EventHandler<QuaneVelEventWindowArgs> windowloadedcallback, IQuaneVelControl pwctrl)
            : base("", source, uityp, uitypinfo)
        {
            InitializeComponent();
            m_WindowloadedCallback = windowloadedcallback;
            m_Container = new ctrlEmbeddedWPFControlContainer(source, uityp, uitypinfo, pwctrl);
            m_Container.SetCaptionEvent += Container_SetCaptionEvent;
            cntMain.Content = m_Container;
        }

        private void Container_SetCaptionEvent(object sender, QuaneVelEventActionBaseArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() => SetText(m_Container.Caption)));
        }

        /// <summary>
        /// The loaded callback runs once, when the dialog is first on screen.
        /// </summary>
        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            var callback = m_WindowloadedCallback;
            m_WindowloadedCallback = null;
            callback?.Invoke(this, new QuaneVelEventWindowArgs(Id, this));
        }

        /// <summary>
        /// The hosted control is unloaded first; if it refuses, the dialog stays open.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            var wnd = (IQuaneVelWindow)m_Container;
            if (!wnd.EndUnload(wnd.BeginUnload(Id, null, null)))
            {
                e.Cancel = true;
                return;
            }
            base.OnClosing(e);
        }
    }
}
