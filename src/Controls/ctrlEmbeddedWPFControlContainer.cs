/*
 * Hosts a plug-in control in a dockable view. The constructor gets the control in one of three
 * ways. It builds a print control directly, asks a project node for one asynchronously, or loads a
 * type named by a prog id. It then initialises the control and places it in the Windows Forms host
 * or the WPF content presenter. The frame drives the window through Begin/End pairs for caption,
 * show and unload, each started through AsyncResultFactory and completed by a private Action
 * method that also raises the matching event. m_LockObject and m_Result let only one real unload
 * run at a time, and ReleasePWCtrl disposes the control once an unload succeeds.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using QuaneVel.Classes.Data;
using QuaneVel.Interfaces;
using QuaneVel.Print;
using QuaneVelNetWPF;
using PWID;
using PWID.Enumerations;
using PWID.EventArgs;
using PWID.Exceptions;
using PWID.Intern;
using PWID.Intern.Interfaces;
using PWID.Interfaces;
using PWUtil.WPF.Controls;
using PWUtil5;

namespace QuaneVel.Controls;

/// <summary>
/// Logique d'interaction pour ctrlEmbeddedWPFControlContainer.xaml
/// </summary>
public partial class ctrlEmbeddedWPFControlContainer :
    ctrlBaseWpf,
    IQuaneVelWindow,
    IQuaneVelWindow1,
    IQuaneVelDescriptor,
    INotifyPropertyChanged
{
        /// <summary>
        /// Set by CancelUnload when it is given the running unload's result; the wait loop in
        /// ActionUnload polls it to stop waiting and report false. BeginUnload resets it when a new
        /// unload starts.
        /// </summary>
        private bool m_CancelUnload;

        private string m_Id;

        /// <summary>
        /// Backing delegates for the explicitly implemented interface events; the Action methods
        /// invoke them.
        /// </summary>
        private EventHandler<QuaneVelEventBaseArgs> m_LoadedEvent;

        private EventHandler<QuaneVelEventActionBaseArgs> m_ShowEvent;

        private EventHandler<QuaneVelEventCancelBaseArgs> m_UnloadValidEvent;

        private EventHandler<QuaneVelEventActionBaseArgs> m_UnloadEvent;

        /// <summary>
        /// Null until LoadPWControl succeeds, and null again after ReleasePWCtrl. Read together
        /// with m_LoadActive, null with loading finished means the load failed.
        /// </summary>
        private IQuaneVelControl m_PWCtrl;

        /// <summary>
        /// The tracked unload in progress, guarded by m_LockObject. It is non-null from the first
        /// BeginUnload until ActionUnload has completed it, and CancelUnload matches against it by
        /// reference.
        /// </summary>
        private IAsyncResult m_Result;

        private IQuaneVelDescriptor m_Source;

        private QuaneVelEnumUserinterfaceType m_UiTyp;

        private string m_UiTypInfo;

        private clsQuaneVelApplication m_PWApp;

        /// <summary>
        /// True only for project sources, whose header got a node item; cleared when the header
        /// item is disposed.
        /// </summary>
        private bool m_HeaderVisible;

        /// <summary>
        /// Kept in a field so the same delegate instance that was subscribed can be unsubscribed in
        /// ReleasePWCtrl.
        /// </summary>
        private EventHandler m_PWAPPDockedWindowViewChangedCallback;

        /// <summary>
        /// Runs the control's BeginUnload/EndUnload under the frame's progress dialog. Returns true
        /// only when the dialog hands back a boolean true; null or any non-boolean result counts as
        /// not unloaded.
        /// </summary>
        private static bool FactoryShowUnloadCtrlProgress(IQuaneVelControl pwctrl)
    {
        bool unloaded = false;
        // The dialog supplies the callback and state; the argument array is ignored.
        Func<object[], AsyncCallback, object, IAsyncResult> beginaction = (object[] args, AsyncCallback callback, object lstate) => pwctrl.BeginUnload(callback, lstate);
        Func<IAsyncResult, object> endaction = (IAsyncResult x) => pwctrl.EndUnload(x);
        Func<bool> cancelaction = () => true;
        clsProgressWindowResources resources = new clsProgressWindowResources("Close user interface");
        resources.State1 = "Window will be closed.";
        resources.State2 = "Please wait ...";
        object result = ((IQuaneVelFrameConnector)Application.Current).ShowProgressDialog(resources, beginaction, endaction, cancelaction, false);
        if (result is bool)
        {
            unloaded = (bool)result;
        }
        return unloaded;
    }

    /// <summary>
    /// Guards m_Result and the start of m_CancelUnload between BeginUnload, CancelUnload and
    /// ActionUnload.
    /// </summary>
    private object m_LockObject = new object();

    private string m_Text = "";

    /// <summary>
    /// True from construction until loading ends, whether it succeeded or failed.
    /// </summary>
    private bool m_LoadActive = true;

    /// <summary>
    /// Read by the header's style trigger. It is true only for project windows while the
    /// application's docked view flag is on, and it is re-announced through PropertyChanged when
    /// that flag changes.
    /// </summary>
    public bool HeaderVisible
    {
        get
        {
            if (m_HeaderVisible)
            {
                return ((App)Application.Current).PWApp.DockedWindowView;
            }
            return false;
        }
    }

    /// <summary>
    /// True when the control sits in the Windows Forms host rather than the WPF content presenter.
    /// </summary>
    public bool IsFormsUI
    {
        get
        {
            bool result = false;
            if (m_PWCtrl is System.Windows.Forms.UserControl)
            {
                result = true;
            }
            return result;
        }
    }

    public IQuaneVelControl PWCtrl => m_PWCtrl;

    /// <summary>
    /// If any step throws, m_LoadActive is cleared and the exception propagates to the creator.
    /// </summary>
    public ctrlEmbeddedWPFControlContainer(IQuaneVelDescriptor source, QuaneVelEnumUserinterfaceType uityp, string uitypinfo, IQuaneVelControl pwctrl)
    {
        try
        {
            InitializeComponent();
            m_PWAPPDockedWindowViewChangedCallback = PWApp_DockedWindowViewChanged;
            AddTranslateControl(lblCreationActive);
            SetLanguage(((App)Application.Current).MainLanguage);
            m_Source = source;
            m_UiTyp = uityp;
            m_UiTypInfo = uitypinfo;
            // Only project sources get a header node item; other sources leave the header
            // collapsed.
            if (m_Source.ObjectTyp == QuaneVelEnumObjectTyp.project)
            {
                ctrlWindowHeader.ViewModel.NodeItem = new clsVMNodeItem(null, m_Source as IQuaneVelProjectNode, 0, null);
                m_HeaderVisible = true;
            }
            m_PWApp = ((App)Application.Current).PWApp;
            // The handler stays attached until ReleasePWCtrl removes it.
            m_PWApp.DockedWindowViewChanged += m_PWAPPDockedWindowViewChangedCallback;
            // DataContext is the container itself, so the header's binding finds HeaderVisible.
            DataContext = this;
            // Loading comes last because LoadPWControl passes m_Source, m_UiTyp and m_UiTypInfo on
            // to the control.
            LoadControlObject(pwctrl);
        }
        catch (Exception ex)
        {
            m_LoadActive = false;
            // Once subscribed, a failed container is released, so the application keeps neither
            // it nor its header item alive.
            if (m_PWApp != null)
            {
                ReleasePWCtrl();
            }
            throw ex;
        }
    }

    /// <summary>
    /// Resolves the control when none was passed in. For internal project nodes the request is
    /// asynchronous: pwctrl stays null here, the wait panel stays visible, and the control arrives
    /// later in GetWindowControl_Callback.
    /// </summary>
    private void LoadControlObject(IQuaneVelControl pwctrl)
    {
        if (pwctrl == null)
        {
            if (m_UiTyp == QuaneVelEnumUserinterfaceType.print_control)
            {
                pwctrl = new ctrlPWPrint();
            }
            else if (m_Source is IQuaneVelProjectNodeInt)
            {
                if (((IQuaneVelProjectNodeInt)m_Source).BeginGetWindowControl(m_UiTyp, m_UiTypInfo, GetWindowControl_Callback, null) == null)
                {
                    throw new QuaneVelExceptionInternalError("ctrlEmbeddedWPFControlContainer->LoadControlObject->BeginGetWindowControl returned null");
                }
            }
            else
            {
                string progid = "";
                QuaneVelEnumWindowDisplayTyp windowdisplaytyp = QuaneVelEnumWindowDisplayTyp.no_display;
                bool isframemain = false;
                progid = modUseCase.GetUserInterfaceProgId(m_Source, m_UiTyp, m_UiTypInfo, ref windowdisplaytyp, ref isframemain);
                if (progid != "")
                {
                    string assemblyname = "";
                    // When "|" or "." occurs, NextString fills the assembly name or the main class
                    // from progid, which it receives by ref. Without the separator that part stays
                    // empty, and what is left in progid is used as the type name.
                    if (progid.IndexOf("|") >= 0)
                    {
                        assemblyname = clsStringUtil.NextString(ref progid, "|");
                    }
                    string mainclass = "";
                    if (progid.IndexOf(".") >= 0)
                    {
                        mainclass = clsStringUtil.NextString(ref progid, ".");
                    }
                    pwctrl = (IQuaneVelControl)modAssemby.LoadObject(assemblyname, progid, mainclass, "IQuaneVelControl", "Window", m_Source);
                }
                else
                {
                    throw new QuaneVelExceptionInternalError("ctrlEmbeddedWPFControlContainer->LoadControlObject.GetUserInterfaceProgId returned empty control name");
                }
            }
        }
        // Still null only on the asynchronous project-node path.
        if (pwctrl != null)
        {
            LoadPWControl(pwctrl);
        }
    }

    /// <summary>
    /// Does nothing once a control is stored, so a second arrival cannot replace it. Initialisation
    /// is begun and ended synchronously here; a null async result or a false end result is an
    /// error. On success the control goes to the Forms host if it is a Forms UserControl, or to the
    /// WPF presenter if it is a WPF UserControl.
    /// </summary>
    private void LoadPWControl(IQuaneVelControl pwctrl)
    {
        if (m_PWCtrl != null)
        {
            return;
        }
        try
        {
            IAsyncResult asyncResult = pwctrl.BeginInitialise(this, m_Source, m_UiTyp, m_UiTypInfo, null, null);
            if (asyncResult != null)
            {
                if (!pwctrl.EndInitialise(asyncResult))
                {
                    throw new QuaneVelExceptionInternalError("ctrlEmbeddedWPFControlContainer->LoadPWControl->EndInitialise returned false");
                }
            }
            else
            {
                throw new QuaneVelExceptionInternalError("ctrlEmbeddedWPFControlContainer->LoadPWControl->BeginInitialise returned null");
            }
            // Stored only after initialisation succeeded; m_LoadActive drops at the same point.
            m_PWCtrl = pwctrl;
            m_LoadActive = false;
            if (m_PWCtrl is System.Windows.Forms.UserControl)
            {
                System.Windows.Forms.UserControl child = m_PWCtrl as System.Windows.Forms.UserControl;
                hostWindowsForms.Child = child;
                hostWindowsForms.Visibility = Visibility.Visible;
            }
            else if (m_PWCtrl is System.Windows.Controls.UserControl)
            {
                System.Windows.Controls.UserControl content = m_PWCtrl as System.Windows.Controls.UserControl;
                hostWindowsWPF.Content = content;
                hostWindowsWPF.Visibility = Visibility.Visible;
            }
        }
        catch (Exception ex)
        {
            // Disposes the control, stored or not yet, and clears the field, ignoring errors from
            // Dispose so the original exception is the one rethrown.
            if (pwctrl is IDisposable)
            {
                try
                {
                    ((IDisposable)pwctrl).Dispose();
                }
                catch
                {
                }
                m_PWCtrl = null;
            }
            throw ex;
        }
        finally
        {
            // The wait panel is hidden on success and on failure alike.
            panelWait.Visibility = Visibility.Hidden;
        }
    }

    /// <summary>
    /// Tears down after a successful unload. It disposes the control, unhooks the docked-view
    /// handler, empties both hosts and takes the Forms host out of its panel. For project windows
    /// it also disposes the header's node item.
    /// </summary>
    private void ReleasePWCtrl()
    {
        if (m_PWCtrl is IDisposable)
        {
            ((IDisposable)m_PWCtrl).Dispose();
        }
        m_PWApp.DockedWindowViewChanged -= m_PWAPPDockedWindowViewChangedCallback;
        m_PWCtrl = null;
        hostWindowsWPF.Content = null;
        hostWindowsForms.Child = null;
        panelWindowsForms.Children.Remove(hostWindowsForms);
        if (m_HeaderVisible)
        {
            // The header is detached from the item before the item is disposed, so the view model
            // no longer points at it.
            clsVMNodeItem nodeItem = ctrlWindowHeader.ViewModel.NodeItem;
            if (nodeItem != null)
            {
                ctrlWindowHeader.ViewModel.NodeItem = null;
                nodeItem.Dispose();
            }
            m_HeaderVisible = false;
        }
    }

    protected void OnPropertyChanged(string propertyName)
    {
        if (this.PropertyChanged != null)
        {
            this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Callback passed to the control's BeginUnload on the non-progress path. It ends the unload
    /// itself and releases the control on success, swallowing EndUnload errors. It can run before
    /// the wait loop in ActionUnload notices completion, which is why that loop checks for a null
    /// m_PWCtrl.
    /// </summary>
    private void QuaneVelControlEvents_OnUnload(IAsyncResult result)
    {
        try
        {
            PWDebug.TraceIn();
            if (m_PWCtrl != null)
            {
                try
                {
                    // After CancelUnload the window stays open, so it keeps its control.
                    if (m_PWCtrl.EndUnload(result) && !m_CancelUnload)
                    {
                        ReleasePWCtrl();
                    }
                }
                catch
                {
                }
            }
            PWDebug.TraceOut();
        }
        catch (Exception ex)
        {
            PWDebug.ShowException(ex);
        }
    }

    /// <summary>
    /// Generated lazily on first read, then stays the same for the container's lifetime.
    /// </summary>
    public virtual string Id
    {
        get
        {
            if (string.IsNullOrEmpty(m_Id))
            {
                m_Id = clsGuid.GetGuid(allowblanks: false);
            }
            return m_Id;
        }
    }

    public virtual QuaneVelEnumObjectTyp ObjectTyp => QuaneVelEnumObjectTyp.undefined;

    /// <summary>
    /// Reports the version of the assembly that calls this getter, which need not be this
    /// container's assembly.
    /// </summary>
    public virtual string Version => Assembly.GetCallingAssembly().GetName().Version.ToString();

    /// <summary>
    /// Last caption stored by ActionSetCaption; empty until one is set.
    /// </summary>
    public string Caption => m_Text;

    public event EventHandler<QuaneVelEventActionBaseArgs> SetCaptionEvent;

    /// <summary>
    /// Stores the caption first, then raises SetCaptionEvent. If a handler throws, the async result
    /// completes with that exception instead of true, although the caption has already changed.
    /// </summary>
    private void ActionSetCaption(object state)
    {
        try
        {
            PWDebug.TraceIn();
            bool success = false;
            ActionParameterResult1<string> actionParameterResult = (ActionParameterResult1<string>)state;
            AsyncResult<bool> asyncResult = (AsyncResult<bool>)actionParameterResult.AsyncResult;
            Exception done = null;
            try
            {
                m_Text = actionParameterResult.Result1;
                success = true;
                EventHandler<QuaneVelEventActionBaseArgs> setCaptionEvent = this.SetCaptionEvent;
                if (setCaptionEvent != null)
                {
                    setCaptionEvent(this, new QuaneVelEventActionBaseArgs(actionParameterResult.InvokeId, success, done));
                }
            }
            catch (Exception ex)
            {
                done = ex;
            }
            if (done != null)
            {
                ((AsyncResultNoResult)asyncResult).SetAsCompleted(done, completedsynchronously: false);
            }
            else
            {
                asyncResult.SetAsCompleted(success, completedsynchronously: false);
            }
            PWDebug.TraceOut();
        }
        catch (Exception ex)
        {
            PWDebug.ShowException(ex);
        }
    }

    /// <summary>
    /// Unlike BeginShow, no GUI thread invoker is passed to StartAction.
    /// </summary>
    public IAsyncResult BeginSetCaption(string invokeid, string caption, AsyncCallback callback, object state)
    {
        return AsyncResultFactory.StartAction(new ActionParameterResult1<string>(new AsyncResult<bool>(callback, state), invokeid, caption), ActionSetCaption);
    }

    public bool EndSetCaption(IAsyncResult asyncResult)
    {
        return AsyncResultFactory.EndActionBool(asyncResult);
    }

    /// <summary>
    /// Progress is not supported: no async result is returned and the token never signals
    /// cancellation.
    /// </summary>
    public IAsyncResult BeginProgress(float progress, string statetext, AsyncCallback callback, object state)
    {
        return null;
    }

    public void EndProgress(IAsyncResult asyncResult)
    {
    }

    public System.Threading.CancellationToken ProgressCancellationToken => System.Threading.CancellationToken.None;

    event EventHandler<QuaneVelEventActionBaseArgs> IQuaneVelWindow.ShowEvent
    {
        add
        {
            m_ShowEvent += value;
        }
        remove
        {
            m_ShowEvent -= value;
        }
    }

    event EventHandler<QuaneVelEventBaseArgs> IQuaneVelWindow.LoadedEvent
    {
        add
        {
            m_LoadedEvent += value;
        }
        remove
        {
            m_LoadedEvent -= value;
        }
    }

    /// <summary>
    /// Reports the outcome of showing the window. If loading has ended without a control, the show
    /// fails with a user-cancel exception. A control implementing IQuaneVelControl1 gets a
    /// BeginShow whose result is not awaited. ShowEvent and LoadedEvent receive the same arguments
    /// before the async result completes.
    /// </summary>
    private void ActionShow(object state)
    {
        try
        {
            PWDebug.TraceIn();
            bool success = false;
            ActionParameter actionParameter = (ActionParameter)state;
            AsyncResult<bool> asyncResult = (AsyncResult<bool>)actionParameter.AsyncResult;
            Exception done = null;
            try
            {
                success = true;
                // While an asynchronous load is still active, the control is null but m_LoadActive
                // is true, so the show succeeds without touching a control.
                if ((m_PWCtrl == null) & !m_LoadActive)
                {
                    done = new QuaneVelExceptionUserCancel();
                }
                else if (m_PWCtrl is IQuaneVelControl1)
                {
                    ((IQuaneVelControl1)m_PWCtrl).BeginShow(null, null);
                }
            }
            catch (Exception ex)
            {
                done = ex;
            }
            // success is already true here, so even a failed show reports true alongside the
            // exception in done.
            QuaneVelEventActionBaseArgs e = new QuaneVelEventActionBaseArgs(actionParameter.InvokeId, success, done);
            EventHandler<QuaneVelEventActionBaseArgs> showEvent = m_ShowEvent;
            if (showEvent != null)
            {
                showEvent(this, e);
            }
            EventHandler<QuaneVelEventBaseArgs> loadedEvent = m_LoadedEvent;
            if (loadedEvent != null)
            {
                loadedEvent(this, e);
            }
            if (done != null)
            {
                ((AsyncResultNoResult)asyncResult).SetAsCompleted(done, completedsynchronously: false);
            }
            else
            {
                asyncResult.SetAsCompleted(success, completedsynchronously: false);
            }
            PWDebug.TraceOut();
        }
        catch (Exception ex)
        {
            PWDebug.ShowException(ex);
        }
    }

    /// <summary>
    /// Runs ActionShow through the GUI thread invoker.
    /// </summary>
    public IAsyncResult BeginShow(string invokeid, AsyncCallback callback, object state)
    {
        return AsyncResultFactory.StartAction(new ActionParameter(new AsyncResult<bool>(callback, state), invokeid), ActionShow, ((App)Application.Current).PWApp.PWPO.GUIThreadInvoker);
    }

    public bool EndShow(IAsyncResult asyncResult)
    {
        return AsyncResultFactory.EndActionBool(asyncResult);
    }

    public IQuaneVelDescriptor Source => m_Source;

    public QuaneVelEnumUserinterfaceType UiTyp => m_UiTyp;

    public string UiTypInfo => m_UiTypInfo;

    event EventHandler<QuaneVelEventCancelBaseArgs> IQuaneVelWindow.UnloadValidEvent
    {
        add
        {
            m_UnloadValidEvent += value;
        }
        remove
        {
            m_UnloadValidEvent -= value;
        }
    }

    event EventHandler<QuaneVelEventActionBaseArgs> IQuaneVelWindow.UnloadEvent
    {
        add
        {
            m_UnloadEvent += value;
        }
        remove
        {
            m_UnloadEvent -= value;
        }
    }

    /// <summary>
    /// Asks UnloadValidEvent handlers first; any Cancel vetoes the unload. A verbose unload of a
    /// project node goes through the progress dialog, and any other unload awaits the control's
    /// BeginUnload. On success the window is removed from PWPO. UnloadEvent fires, then the result
    /// completes, and only then is m_Result cleared so a new BeginUnload can start tracking.
    /// </summary>
    private void ActionUnload(object state)
    {
        try
        {
            PWDebug.TraceIn();
            Exception done = null;
            bool unloaded = false;
            ActionParameterResult1<bool> actionParameterResult = state as ActionParameterResult1<bool>;
            AsyncResult<bool> asyncResult = actionParameterResult.AsyncResult as AsyncResult<bool>;
            // Result1 carries the verbose flag from BeginUnload.
            bool verbose = actionParameterResult.Result1;
            try
            {
                if (m_PWCtrl != null)
                {
                    QuaneVelEventCancelBaseArgs cancelArgs = new QuaneVelEventCancelBaseArgs(actionParameterResult.InvokeId);
                    EventHandler<QuaneVelEventCancelBaseArgs> unloadValidEvent = m_UnloadValidEvent;
                    if (unloadValidEvent != null)
                    {
                        unloadValidEvent(this, cancelArgs);
                    }
                    unloaded = !cancelArgs.Cancel;
                    if (unloaded)
                    {
                        if (verbose && m_Source is IQuaneVelProjectNode)
                        {
                            // Released here only when the dialog reported true.
                            unloaded = FactoryShowUnloadCtrlProgress(m_PWCtrl);
                            if (unloaded && m_PWCtrl != null)
                            {
                                ReleasePWCtrl();
                            }
                        }
                        else if (m_PWCtrl != null)
                        {
                            IAsyncResult unloadResult = m_PWCtrl.BeginUnload(QuaneVelControlEvents_OnUnload, null);
                            if (unloadResult != null)
                            {
                                // Each pass makes an empty Invoke at Background priority, so
                                // queued dispatcher work of higher priority runs while this method
                                // waits.
                                while (true)
                                {
                                    if (unloadResult.IsCompleted)
                                    {
                                        // If QuaneVelControlEvents_OnUnload has already released
                                        // the control, unloaded keeps its true value and the window is
                                        // still removed.
                                        if (m_PWCtrl == null)
                                        {
                                            break;
                                        }
                                        unloaded = m_PWCtrl.EndUnload(unloadResult);
                                        break;
                                    }
                                    // Set by CancelUnload; stops waiting and reports the unload as
                                    // not done.
                                    if (m_CancelUnload)
                                    {
                                        unloaded = false;
                                        break;
                                    }
                                    Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(delegate
                                    {
                                    }));
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With no control (the load failed or it was already released), unloading
                    // counts as successful; what the load left is released as well.
                    unloaded = true;
                    ReleasePWCtrl();
                }
                if (unloaded)
                {
                    ((clsPWPO)((App)Application.Current).PWApp.PWPO).RemoveWindow(this);
                }
            }
            catch (Exception ex)
            {
                done = ex;
            }
            if (m_UnloadEvent != null)
            {
                m_UnloadEvent(this, new QuaneVelEventActionBaseArgs(actionParameterResult.InvokeId, unloaded, done));
            }
            if (done == null)
            {
                asyncResult.SetAsCompleted(unloaded, completedsynchronously: false);
            }
            else
            {
                ((AsyncResultNoResult)asyncResult).SetAsCompleted(done, completedsynchronously: false);
            }
            // Cleared after completion, so later BeginUnload calls start a fresh tracked unload.
            lock (m_LockObject)
            {
                m_Result = null;
            }
            PWDebug.TraceOut();
        }
        catch (Exception ex)
        {
            PWDebug.ShowException(ex);
        }
    }

    /// <summary>
    /// Serves BeginUnload calls made while another unload is running: it reports success at once,
    /// without waiting for the running unload.
    /// </summary>
    private void ActionUnloadAlreadyStarted(object state)
    {
        try
        {
            PWDebug.TraceIn();
            ActionParameter actionParameter = state as ActionParameter;
            AsyncResult<bool> asyncResult = actionParameter.AsyncResult as AsyncResult<bool>;
            if (m_UnloadEvent != null)
            {
                m_UnloadEvent(this, new QuaneVelEventActionBaseArgs(actionParameter.InvokeId, result: true, null));
            }
            asyncResult.SetAsCompleted(result: true, completedsynchronously: false);
            PWDebug.TraceOut();
        }
        catch (Exception ex)
        {
            PWDebug.ShowException(ex);
        }
    }

    IAsyncResult IQuaneVelWindow.BeginUnload(string invokeid, AsyncCallback callback, object state)
    {
        // Unloading through the older interface is always verbose.
        return ((IQuaneVelWindow1)this).BeginUnload(invokeid, verbose: true, callback, state);
    }

    /// <summary>
    /// Only the caller that finds m_Result null creates the tracked result and runs ActionUnload.
    /// Callers arriving during that unload get an untracked result, which
    /// ActionUnloadAlreadyStarted completes as successful.
    /// </summary>
    IAsyncResult IQuaneVelWindow1.BeginUnload(string invokeid, bool verbose, AsyncCallback callback, object state)
    {
        IAsyncResult asyncResult = null;
        bool tracked = false;
        lock (m_LockObject)
        {
            if (m_Result == null)
            {
                m_Result = new AsyncResult<bool>(callback, state);
                m_CancelUnload = false;
                tracked = true;
                asyncResult = m_Result;
            }
            else
            {
                asyncResult = new AsyncResult<bool>(callback, state);
            }
        }
        IQuaneVelGUIThreadInvoker invoker = ((App)Application.Current).PWApp.PWPO.GUIThreadInvoker;
        if (tracked)
        {
            // A verbose unload runs through the GUI thread invoker; a non-verbose one passes no
            // invoker.
            AsyncResultFactory.StartAction(new ActionParameterResult1<bool>(asyncResult, invokeid, verbose), ActionUnload, verbose ? invoker : null);
        }
        else
        {
            AsyncResultFactory.StartAction(new ActionParameterResult1<bool>(asyncResult, invokeid, verbose), ActionUnloadAlreadyStarted, invoker);
        }
        return asyncResult;
    }

    /// <summary>
    /// Succeeds only for the result of the tracked unload currently running; any other result,
    /// including one served by ActionUnloadAlreadyStarted, returns false.
    /// </summary>
    bool IQuaneVelWindow1.CancelUnload(IAsyncResult result)
    {
        bool ret = false;
        lock (m_LockObject)
        {
            if (m_Result == result)
            {
                m_CancelUnload = true;
                ret = true;
            }
        }
        return ret;
    }

    bool IQuaneVelWindow.EndUnload(IAsyncResult asyncResult)
    {
        return AsyncResultFactory.EndActionBool(asyncResult);
    }

    /// <summary>
    /// Completion callback for BeginGetWindowControl; it re-posts itself through the GUI thread
    /// invoker when called on another thread. On a user cancel it unloads this window, and a clean
    /// unload leaves no error. Any remaining error replaces %s1 in lblLoadError, which is then
    /// shown.
    /// </summary>
    private void GetWindowControl_Callback(IAsyncResult result)
    {
        if (((App)Application.Current).PWApp.PWPO.GUIThreadInvoker.InvokeRequired)
        {
            ((App)Application.Current).PWApp.PWPO.GUIThreadInvoker.BeginInvoke(new Action<IAsyncResult>(GetWindowControl_Callback), result);
            return;
        }
        Exception ex = null;
        try
        {
            IQuaneVelControl pwctrl = ((IQuaneVelProjectNodeInt)m_Source).EndGetWindowControl(result);
            if (pwctrl != null)
            {
                LoadPWControl(pwctrl);
            }
            else
            {
                ex = new QuaneVelExceptionInternalError("ctrlEmbeddedWPFControlContainer->GetWindowControl_Callback->EndGetWindowControl returned null or unsupported control type");
            }
        }
        catch (Exception ex2)
        {
            ex = ex2;
        }
        // Loading is over either way, so ActionShow can now tell a failed load from a pending one.
        m_LoadActive = false;
        panelWait.Visibility = Visibility.Hidden;
        if (ex != null)
        {
            if (ex is QuaneVelExceptionUserCancel)
            {
                // A fresh identifier serves as the invoke id of this unload.
                IAsyncResult asyncResult = ((IQuaneVelWindow)this).BeginUnload(clsGuid.GetGuid(allowblanks: false), null, null);
                if (asyncResult == null)
                {
                    ex = new Exception("GetWindowControl_Callback: BeginUnload returned null");
                }
                else
                {
                    try
                    {
                        if (!((IQuaneVelWindow)this).EndUnload(asyncResult))
                        {
                            ex = new Exception("GetWindowControl_Callback: EndUnload returned false");
                        }
                        else
                        {
                            // The user cancelled and the unload succeeded, so no error is shown.
                            ex = null;
                        }
                    }
                    catch (Exception ex3)
                    {
                        ex = ex3;
                    }
                }
            }
            if (ex != null)
            {
                string message = "";
                if (ex is QuaneVelExceptionUserCancel)
                {
                    message = "Userinteface initialization was canceled by user.";
                }
                else
                {
                    message = ex.Message;
                }
                // Replace works on the label's current text, so only the first error fills %s1.
                lblLoadError.Content = lblLoadError.Content.ToString().Replace("%s1", message);
                lblLoadError.Visibility = Visibility.Visible;
            }
        }
    }

    /// <summary>
    /// Re-announces HeaderVisible so the header's style trigger re-reads it when the docked view
    /// flag flips.
    /// </summary>
    private void PWApp_DockedWindowViewChanged(object sender, EventArgs e)
    {
        OnPropertyChanged("HeaderVisible");
    }
}
