/*
 * Hosts an IQuaneVelWindow for a source descriptor in a content host, backed by clsVMQuaneVelUI.
 * LoadUi stores the load parameters on the view model and checks whether an edit interface exists.
 * It creates a default container when no window is given, shows the window synchronously and then
 * subscribes to its show and unload events. CloseControl asks the hosted window to unload, and a
 * lock and flag let only the first call do so. A successful unload detaches the events, disposes
 * the window, clears the view model and asks the application to close the UI.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using QuaneVel.Classes.ViewModel;
using QuaneVelNetWPF;
using PWID.EventArgs;
using PWID.Exceptions;
using PWID.Interfaces;
using PWID.Resource;
using PWUtil5;

namespace QuaneVel.Controls
{
    /// <summary>
    /// Interaction logic for ctrlQuaneVelUI.xaml
    /// </summary>
    public partial class ctrlQuaneVelUI : ctrlBaseUIWpf
    {
        /// <summary>
        /// gibt den Key für die Referenz auf ein QuaneVelWindow zurück
        /// </summary>
        public static string GetHashkey(IQuaneVelDescriptor source, PWID.Enumerations.QuaneVelEnumUserinterfaceType uitype, string uitypeinfo)
        {
            // A null source gives the empty string; otherwise id, interface type and type info are
            // joined with underscores, so id 7, type Edit and info "x" give "7_Edit_x".
            string key = "";
            if (source != null)
            {
                key = source.Id + "_" + uitype.ToString() + "_" + uitypeinfo;
            } 
            return key;
        }

        #region default ctor
        public ctrlQuaneVelUI() : base(new clsVMQuaneVelUI())
        {
            InitializeComponent();

            AddTranslateControl(lblNoDefaultUI);
            AddTranslateControl(lblUIClosed);
            SetLanguage(((App)System.Windows.Application.Current).MainLanguage);

            // A typed copy of the base view model lets the class reach clsVMQuaneVelUI members
            // without casting each time.
            this.m_ViewModel = (clsVMQuaneVelUI)ViewModel;
            // The view model receives CloseControl as a callback so that it can close this
            // control.
            this.m_ViewModel.SetCloseControlCallback(new Action(this.CloseControl));
            // The handlers are kept in fields so the same delegate instances can be removed later
            // in LoadUi's error path and in the unload handler.
            this.m_PWCtrlShowEventCallback = new EventHandler<QuaneVelEventActionBaseArgs>(PWCtrl_ShowEvent);
            this.m_PWCtrlUnloadEventCallback = new EventHandler<QuaneVelEventActionBaseArgs>(PWCtrl_UnloadEvent);
        }
        #endregion
        #region CloseControl()
        /// <summary>
        /// close form 
        /// </summary>
        public void CloseControl()
        {
            IQuaneVelWindow wnd = null;
            // The lock and m_UnloadActive make unload start at most once; the window is captured
            // inside the lock but unloaded outside it.
            lock (m_LockObject)
            {
                if (this.m_UnloadActive == false)
                {
                    wnd = m_ViewModel.PWCtrl;
                    this.m_UnloadActive = true;
                }
            }
            if (wnd != null)
            {
                try
                {
                    // EndUnload follows BeginUnload directly, so the call blocks until the unload
                    // completes; a null result skips the wait, and exceptions are ignored.
                    IAsyncResult ar = wnd.BeginUnload(clsGuid.GetGuid(false), null, null);
                    if (ar != null)
                    {
                        wnd.EndUnload(ar);
                    }
                }
                catch 
                {
                }
            }
        }

        #endregion

        #region LoadUi()
        /// <summary>
        /// Returns null on success or when only the no-edit label is shown; otherwise returns the
        /// caught exception and shows its message in lblLoadError.
        /// </summary>
        public Exception LoadUi(IQuaneVelDescriptor source, PWID.Enumerations.QuaneVelEnumUserinterfaceType uitype, string uitypeinfo, PWID.Enumerations.QuaneVelEnumWindowDisplayTyp windowdisplaytyp, IQuaneVelWindow pwwndctrl)
        {
            Exception status = null;
            try
            {
                // configure ViewModel with load data
                m_ViewModel.Source = source;
                m_ViewModel.UiType = uitype;
                m_ViewModel.UiTypeInfo = uitypeinfo;
                m_ViewModel.WindowDisplayTyp = windowdisplaytyp;

                try
                {
                    // This becomes true only for Edit requests whose source is not a project node,
                    // or is a node for which HasEditUi returns false.
                    bool showNoEditUi = false;
                    this.lblUIClosed.Visibility = Visibility.Hidden;
                    // The host stays hidden and the bottom shadow shows during loading; the host
                    // becomes visible only after a successful show.
                    this.hostWindowsWPF.Visibility = Visibility.Collapsed;
                    this.shaddowBottom.Visibility = Visibility.Visible;

                    IAsyncResult ar;
                    if (uitype == PWID.Enumerations.QuaneVelEnumUserinterfaceType.Edit)
                    {
                        IQuaneVelProjectNode pn = source as IQuaneVelProjectNode;
                        if (pn != null)
                        {
                            showNoEditUi = !QuaneVel.Classes.Helper.clsQuaneVelHelpers.HasEditUi(pn);
                        }
                        else
                        {
                            showNoEditUi = true;
                        }
                        if (showNoEditUi)
                        {
                            this.lblNoDefaultUI.Visibility = Visibility.Visible;
                        }
                    }
                    else
                    {
                        this.lblNoDefaultUI.Visibility = Visibility.Collapsed;
                    }
                    // A ctrlEmbeddedWPFControlContainer is created only when an edit interface
                    // exists and the caller passed no window.
                    if ((showNoEditUi == false) && (pwwndctrl == null))
                    {
                        pwwndctrl = new ctrlEmbeddedWPFControlContainer(source, uitype, uitypeinfo, null);
                    }
                    this.shaddowBottom.Visibility = Visibility.Collapsed;
                    // Without an edit interface and without a given window only the label shows.
                    if (pwwndctrl == null)
                    {
                        return null;
                    }
                    // PWCtrl is set before BeginShow so the catch below can find and clear the
                    // window if showing fails.
                    m_ViewModel.PWCtrl = pwwndctrl;
                    this.hostWindowsWPF.Content = pwwndctrl;
                    ar = m_ViewModel.PWCtrl.BeginShow(clsGuid.GetGuid(false), null, null);
                    if (ar == null)
                    {
                        // A null result is treated as a failure and handled by the catch like any
                        // other exception.
                        throw new QuaneVelException("PWCtrl.BeginShow returned null");
                    }
                    m_ViewModel.PWCtrl.EndShow(ar);
                    // The handlers are attached only after EndShow has returned.
                    m_ViewModel.PWCtrl.ShowEvent += m_PWCtrlShowEventCallback;
                    m_ViewModel.PWCtrl.UnloadEvent += m_PWCtrlUnloadEventCallback;
                    this.hostWindowsWPF.Visibility = Visibility.Visible;
                }
                catch (Exception ex)
                {
                    // On failure the handlers are removed and PWCtrl is cleared, so the view model
                    // keeps no half-shown window; the error becomes the return value.
                    if (m_ViewModel.PWCtrl != null)
                    {
                        this.m_ViewModel.PWCtrl.ShowEvent -= this.m_PWCtrlShowEventCallback;
                        this.m_ViewModel.PWCtrl.UnloadEvent -= this.m_PWCtrlUnloadEventCallback;
                    }
                    this.m_ViewModel.PWCtrl = null;
                    status = ex;
                }
            }
            catch (Exception ex)
            {
                status = ex;
            }
            if(status != null)
            {
                // The label text works as a template: its "%s" is replaced by the exception
                // message.
                this.lblLoadError.Content = this.lblLoadError.Content.ToString().Replace("%s", status.Message);
                this.lblLoadError.Visibility = Visibility.Visible;
            }
            return status;
        }

        #endregion
        #region PWCtrl_ShowEvent()
        /// <summary>
        /// When the hosted window raises its show event, the application is asked to show this
        /// control's view model.
        /// </summary>
        private void PWCtrl_ShowEvent(object sender, QuaneVelEventActionBaseArgs e)
        {
            ((App)System.Windows.Application.Current).ShowUi(ViewModel, null);
        }
        #endregion

        #region PWCtrl_UnloadEvent()
        private void PWCtrl_UnloadEvent(object sender, QuaneVelEventActionBaseArgs e)
        {
            // Unsuccessful unloads are ignored and leave the window hosted.
            if (e.Success == true)
            {
            IQuaneVelWindow wndctrl = null;
                // The window is taken and PWCtrl cleared under the lock CloseControl uses, so only
                // one invocation receives a non-null window to release.
                lock (m_LockObject)
                {
                    wndctrl = m_ViewModel.PWCtrl;
                    m_ViewModel.PWCtrl = null;
                }
   
                if (wndctrl != null)
                {
                    wndctrl.ShowEvent -= this.m_PWCtrlShowEventCallback;
                    wndctrl.UnloadEvent -= this.m_PWCtrlUnloadEventCallback;
                    if (wndctrl is IDisposable)
                    {
                        ((IDisposable)wndctrl).Dispose();
                    }
                }
                this.lblUIClosed.Visibility = Visibility.Visible;
                QuaneVel.Classes.ViewModel.clsVMBaseUI vm = ViewModel;
                // The view model is kept in a local before SetViewmodel(null) clears it, because
                // CloseUI needs it afterwards.
                SetViewmodel(null);
                ((App)System.Windows.Application.Current).CloseUI(vm);
            }
        }
        #endregion
        #region private members
        /// <summary>
        /// Set when the first CloseControl call begins an unload; this class never resets it.
        /// </summary>
        private bool m_UnloadActive = false;
        private object m_LockObject = new object();

        private clsVMQuaneVelUI m_ViewModel;
        #region callback
        #region PWCtrl_ShowEvent
        EventHandler<PWID.EventArgs.QuaneVelEventActionBaseArgs> m_PWCtrlShowEventCallback;
        #endregion
        #region PWCtrl_UnloadEvent
        EventHandler<PWID.EventArgs.QuaneVelEventActionBaseArgs> m_PWCtrlUnloadEventCallback;
        #endregion
        #endregion 
        #endregion
    }
}
