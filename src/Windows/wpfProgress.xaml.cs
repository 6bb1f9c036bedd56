/*
 * Progress window whose percentage and state text are pushed in through BeginProgress and
 * displayed through a clsVMProgress view model. After the content first renders, a one-shot timer
 * starts the loaded callback asynchronously with this window. That callback can report progress
 * and watch ProgressCancellationToken. ActionProgress stores the latest values and posts
 * GUIThreadProgress to the GUI thread unless cancellation has been requested. The Cancel button
 * cancels the token and starts an unload; when the loaded callback returns, the token source is
 * disposed, with every access guarded by m_LockObject.
 */
using System;
using System.Threading;
using System.Windows.Threading;
using QuaneVel.Classes.ViewModel;
using PWID.EventArgs;
using PWID.Interfaces;
using QuaneVelNetWPF;
using PWID.Enumerations;
using PWUtil.WPF.Classes.General;
using PWUtil5;


namespace QuaneVel.Windows
{
  /// <summary>
  /// Interaktionslogik für wpfProgress.xaml
  /// </summary>
  public partial class wpfProgress : wndPWBaseWindow
  {
    private string m_InvokeId = "";
    /// <summary>
    /// Created in the constructor and disposed and set to null when the loaded callback finishes.
    /// Every access goes through m_LockObject because the Cancel button, ActionProgress and the
    /// callback completion may reach it from different threads.
    /// </summary>
    private CancellationTokenSource m_CancelTokenSource;

    /// <summary>
    /// These hold the last values passed to BeginProgress. ActionProgress writes them and a queued
    /// GUIThreadProgress reads them when it runs, so it shows whatever pair is newest at that
    /// moment.
    /// </summary>
    private float m_Progress;
    private string m_StateText = "";
    private clsVMProgress m_Viewmodel;
    private EventHandler<QuaneVelEventWindowArgs> m_WindowloadedCallback;
    private DispatcherTimer m_Timer;

    private object m_LockObject = new object();

    #region constructor / destructor

    public wpfProgress(string id, string invokeid, EventHandler<QuaneVelEventWindowArgs> windowloadedcallback, string title, IQuaneVelDescriptor src)
      : base(id, src, QuaneVelEnumUserinterfaceType.progress, "")
    {
      InitializeComponent();

      // The window, state label, info label and Cancel button are registered for translation
      // before the current main language is applied.
      this.AddTranslateControl(this);
      this.AddTranslateControl(this.lblStateText);
      this.AddTranslateControl(this.lblInfo);
      this.AddTranslateControl(this.btCancel);
      SetLanguage(((App)App.Current).MainLanguage);

      m_InvokeId = invokeid;
      m_WindowloadedCallback = windowloadedcallback;
      m_Viewmodel = new clsVMProgress();
      m_Viewmodel.Title = title;

      m_CancelTokenSource = new CancellationTokenSource();
    }

    #endregion

    #region protected member
    protected override void SetText(string text)
    {
      m_Viewmodel.Title = text;
    }

    protected override string GetText()
    {
      return m_Viewmodel.Title;
    }
        
    #endregion

    #region event handler
    /// <summary>
    /// The view model becomes the DataContext once the window source exists. The icon and the
    /// title-bar close button are removed, which leaves Cancel as the visible way to close.
    /// </summary>
    protected override void OnSourceInitialized(EventArgs e)
    {
      DataContext = m_Viewmodel;
			clsWindowHelper.RemoveIcon(this);
      clsWindowHelper.RemoveCloseButton(this);
		}

    protected override void OnContentRendered(EventArgs e)
    {
      base.OnContentRendered(e);

      // The null check stops later renders from creating another timer, and m_Timer is never
      // reset, so the loaded callback is started once.
      if (m_Timer == null)
      {
        m_Timer = new DispatcherTimer();
        // The callback is started from the dispatcher at least 10 ms after the first render.
        m_Timer.Interval = TimeSpan.FromMilliseconds(10);
        m_Timer.Tick += Timer_Tick;
        m_Timer.Start();
      }
    }
    #endregion


    public override QuaneVelEnumWindowTyp WindowTyp
    {
      get { return QuaneVelEnumWindowTyp.progress; }
    }

    #region IQuaneVelWindow Member

    #region IQuaneVelAsyncMethod Member

    private bool m_DispatcherActive = false;

    // called by GUI thread
    private void GUIThreadProgress()
    {
      try
      {
        // Worked values: 150 shows "100%", and 42.6 shows "43%" because format "0" rounds. 0 or
        // any negative value leaves ProgressText empty.
        float progress = m_Progress;
        if (progress < 0)
        {
          progress = 0;
        }
        else if (progress > 100)
        {
          progress = 100;
        }
        if (progress > 0)
        {
          this.m_Viewmodel.ProgressText = progress.ToString("0") + "%";
        }
        else
        {
          this.m_Viewmodel.ProgressText = "";
        }
        this.m_Viewmodel.StateText = m_StateText;

        // Invoking an empty delegate at Background priority lets pending higher-priority work,
        // such as layout and render, run first. The flag keeps nested calls from starting another
        // such pump; only the call that set it clears it.
        if (m_DispatcherActive == false)
        {
          m_DispatcherActive = true;
          App.Current.Dispatcher.Invoke(DispatcherPriority.Background,
            new Action(delegate
            {
            })
          );
          m_DispatcherActive = false;
        }
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// When cancellation was requested, the async result completes with false rather than an
    /// exception. Once the token source has been cleared, cancel stays false and updates are always
    /// posted.
    /// </summary>
    private void ActionProgress(object state)
    {
      try
      {
        PWDebug.TraceIn();
        bool successful = false;

        ActionParameterResult2<float, string> actionparresult = state as ActionParameterResult2<float, string>;
        AsyncResult<bool> asyncresult = actionparresult.AsyncResult as AsyncResult<bool>;
        Exception exception = null;

        try
        {
          m_Progress = actionparresult.Result1;
          m_StateText = actionparresult.Result2;
          
          bool cancel = false;
          lock (m_LockObject)
          {
            if (m_CancelTokenSource != null)
            {
              cancel = m_CancelTokenSource.IsCancellationRequested;
            }
          }
          // BeginInvoke queues the update without waiting for it.
          if (cancel == false)
          {
            ((App)App.Current).PWApp.PWPO.GUIThreadInvoker.BeginInvoke(new Action(GUIThreadProgress));
            successful = true;
          }
        }
        catch (Exception ex)
        {
          exception = ex;
        }

        if (exception == null)
        {
          asyncresult.SetAsCompleted(successful, false);
        }
        else
        {
          asyncresult.SetAsCompleted(exception, false);
        }

        PWDebug.TraceOut(null);
      }
      catch (Exception ex)
      {
        PWDebug.ShowException(ex);
      }
    }

    /// <summary>
    /// Unlike the base-class actions, no GUI invoker is passed to StartAction and the invoke id is
    /// empty. Only the view-model update inside ActionProgress is moved to the GUI thread.
    /// </summary>
    public override IAsyncResult BeginProgress(float progress, string statetext, AsyncCallback callback,
      object state)
    {
      return AsyncResultFactory.StartAction(
        new ActionParameterResult2<float, string>(new AsyncResult<bool>(callback, state), "",
          progress, statetext), ActionProgress);
    }

    public override void EndProgress(IAsyncResult asyncResult)
    {
      AsyncResultFactory.EndActionBool(asyncResult);
    }

    public override CancellationToken ProgressCancellationToken
    {
      get
      {
        // Reads the token under the lock and falls back to None once the source has been disposed
        // and cleared.
        CancellationToken ct = CancellationToken.None;
        lock (m_LockObject)
        {
          if (m_CancelTokenSource != null)
          {
            ct = m_CancelTokenSource.Token;
          }
        }
        return ct;
      }
    }
    #endregion

    #endregion

    #region evet handler

    private void btCancel_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      lock (m_LockObject)
      {
        if (m_CancelTokenSource != null)
        {
          // With false, every registered token callback runs and their exceptions are collected,
          // rather than stopping at the first one.
          m_CancelTokenSource.Cancel(false);
        }
      }
      // A new id from clsGuid.GetGuid(false) is used with no callback. The unload still passes
      // through UnloadValidEvent, so a handler can keep the window open even though the token is
      // already cancelled.
      BeginUnload(clsGuid.GetGuid(false), null, null);
    }

    private void Timer_Tick(object sender, EventArgs e)
    {
      DispatcherTimer timer = sender as DispatcherTimer;
      if (timer != null)
      {
        // The timer is stopped first, so this tick does its work only once.
        timer.Stop();

        if (m_WindowloadedCallback != null)
        {
          // The delegate's BeginInvoke runs the callback away from the dispatcher, and
          // WindowLoadedDone_Callback is its completion.
          m_WindowloadedCallback.BeginInvoke(this, new QuaneVelEventWindowArgs(m_InvokeId, this), WindowLoadedDone_Callback, null);
        }
      }
    }

    /// <summary>
    /// After the loaded callback finishes, it is ended, so an exception it threw is shown, and the
    /// token source is disposed and cleared. From then on the token reads as None and the Cancel
    /// button no longer signals it.
    /// </summary>
    private void WindowLoadedDone_Callback(IAsyncResult ar)
    {
      try
      {
        m_WindowloadedCallback.EndInvoke(ar);
      }
      catch (Exception ex)
      {
        PWDebug.ShowException(ex);
      }
      lock (m_LockObject)
      {
        if (m_CancelTokenSource != null)
        {
          m_CancelTokenSource.Dispose();
          m_CancelTokenSource = null;
        }
      }
    }
    #endregion
  }
}
