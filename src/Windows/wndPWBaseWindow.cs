/*
 * Base WPF window that presents itself through the QuaneVel interfaces. It keeps an id, a source
 * descriptor and a UI type, and it answers version, company and icon queries from an owned
 * clsPWBaseCls instance. Caption, show and unload requests arrive as Begin/End pairs. Each Begin
 * packs its arguments with a new AsyncResult<bool> and has AsyncResultFactory run the matching
 * private Action method through the application's GUIThreadInvoker. Each Action method does the
 * work and catches any exception. It raises its event with the invoke id and outcome, and only
 * then completes the async result with the success flag or the exception.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows;
using QuaneVel.Classes;
using PWID.EventArgs;
using PWID.Interfaces;
using QuaneVelNetWPF;
using PWID.Exceptions;
using PWID.Enumerations;
using PWUtil.WPF.Classes.General;
using PWUtil.WPF.Windows;
using PWUtil5;


namespace QuaneVel.Windows
{
  /// <summary>
  /// Subclasses change behaviour by overriding SetText/GetText, WindowTyp, ShowWindow and the three
  /// progress members.
  /// </summary>
  public class wndPWBaseWindow : wndBaseWpf, IQuaneVelWindow1, IQuaneVelWindow, IQuaneVelDescriptor, IQuaneVelInfomation
  {
    private string m_Id = "";
    private clsPWBase m_PWBase;
    private IQuaneVelDescriptor m_PWBaseDesc;
    private IQuaneVelInfomation m_PWBaseInfo;
    private IQuaneVelDescriptor m_Source;
    private QuaneVelEnumUserinterfaceType m_UiTyp;
    private string m_UiTypInfo;


    #region constructor / destructor

    /// <summary>
    /// A null or empty id is replaced by the value of clsGuid.GetGuid(false). src, typ and typinfo
    /// are stored unchanged and are only read back through Source, UiTyp and UiTypInfo.
    /// </summary>
    public wndPWBaseWindow(string id, IQuaneVelDescriptor src, QuaneVelEnumUserinterfaceType typ, string typinfo)
    {
      if (string.IsNullOrEmpty(id) == true)
      {
        m_Id = clsGuid.GetGuid(false);
      }
      else
      {
        m_Id = id;
      }

      // One clsPWBaseCls object serves as both descriptor and information provider, and Version,
      // Company, CompanyIcon and Icon all read from it.
      m_PWBase = new clsPWBaseCls();
      m_PWBaseDesc = m_PWBase;
      m_PWBaseInfo = m_PWBase;
      m_Source = src;
      m_UiTyp = typ;
      m_UiTypInfo = typinfo;
    }

    #endregion

    #region protected member

    /// <summary>
    /// Caption and ActionSetCaption both go through these two methods. An override that keeps the
    /// text elsewhere, as wpfProgress does with its view model, changes both reading and writing.
    /// </summary>
    protected virtual void SetText(string text)
    {
      this.Title = text;
    }

    protected virtual string GetText()
    {
      return this.Title;
    }
    


    #endregion

    #region event handler

    /// <summary>
    /// Unregisters the window from the application's PWPO before the base class raises Closing.
    /// This happens for the Close call in ActionUnload and for any other close.
    /// </summary>
    protected override void OnClosing(CancelEventArgs e)
    {
      ((clsPWPO)((App)App.Current).PWApp.PWPO).RemoveWindow(this);
      base.OnClosing(e);
    }

    #endregion

    #region IQuaneVelAsyncMethodStart Member

    #region IQuaneVelBaseInformation Member

    public string Caption
    {
      get { return GetText(); }
    }

    public string Id
    {
      get { return m_Id; }
    }

    #endregion

    #region IQuaneVelEvent Member

    public event EventHandler<QuaneVelEventBaseArgs> LoadedEvent;

    #endregion

    #region IQuaneVelMethod Member

    public QuaneVelEnumObjectTyp ObjectTyp
    {
      get { return QuaneVelEnumObjectTyp.WINDOW; }
    }

    #endregion

    #endregion

    #region IQuaneVelWindow1 Member

    /// <summary>
    /// No progress reporting at this level: the result is null, EndProgress does nothing and the
    /// token is CancellationToken.None. wpfProgress overrides all three.
    /// </summary>
    public virtual IAsyncResult BeginProgress(float progress, string statetext, AsyncCallback callback,
      object state)
    {
      return null;
    }

    public virtual void EndProgress(IAsyncResult asyncResult)
    {
    }

    public virtual CancellationToken ProgressCancellationToken
    {
      get { return CancellationToken.None; }
    }

    #endregion

    #region IQuaneVelWindow Member

    #region IQuaneVelUIElement Member

    #region IQuaneVelAsyncMethodStart Member

    #region IQuaneVelBaseInformation Member

    #endregion

    #region IQuaneVelEvent Member

    #endregion

    #region IQuaneVelMethod Member

    #endregion

    #endregion

    #region IQuaneVelAsyncMethod Member

    public event EventHandler<QuaneVelEventActionBaseArgs> SetCaptionEvent;

    /// <summary>
    /// Runs on the GUI thread through BeginSetCaption, and the new caption arrives in Result1.
    /// SetCaptionEvent is raised before the async result is completed.
    /// </summary>
    private void ActionSetCaption(object state)
    {
      try
      {
        PWDebug.TraceIn();
        bool successful = false;

        ActionParameterResult1<string> actionparresult = state as ActionParameterResult1<string>;
        AsyncResult<bool> asyncresult = actionparresult.AsyncResult as AsyncResult<bool>;
        Exception exception = null;

        try
        {
          SetText(actionparresult.Result1);
          successful = true;
        }
        catch (Exception ex)
        {
          exception = ex;
        }

        // successful stays false whenever exception is set, so handlers receive either (true,
        // null) or (false, exception).
        if (SetCaptionEvent != null)
        {
          SetCaptionEvent(this, new QuaneVelEventActionBaseArgs(actionparresult.InvokeId, successful, exception));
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
        // A failure outside the inner try, such as a state object of another type that leaves
        // actionparresult null, is only shown here. In that case neither the event nor the
        // completion takes place.
        PWDebug.ShowException(ex);
      }
    }

    /// <summary>
    /// invokeid travels to SetCaptionEvent so listeners can match the event to this call. callback
    /// and state go into the AsyncResult&lt;bool&gt; that EndSetCaption later reads.
    /// </summary>
    public IAsyncResult BeginSetCaption(string invokeid, string caption, AsyncCallback callback, Object state)
    {
      return AsyncResultFactory.StartAction(
        new ActionParameterResult1<string>(new AsyncResult<bool>(callback, state), invokeid, caption),
        ActionSetCaption,
        ((App)App.Current).PWApp.PWPO.GUIThreadInvoker);
    }

    public bool EndSetCaption(IAsyncResult asyncResult)
    {
      return AsyncResultFactory.EndActionBool(asyncResult);
    }

    #endregion

    #region IQuaneVelAsyncActionStart Member

    public event EventHandler<QuaneVelEventActionBaseArgs> ShowEvent;

    /// <summary>
    /// ShowDialog blocks until the window closes. ActionShow therefore raises ShowEvent and
    /// completes BeginShow's result only after the dialog is gone, and the main window is then
    /// brought back to the front.
    /// </summary>
    protected virtual void ShowWindow()
    {
      this.Owner = App.Current.MainWindow;
      ShowDialog();
      clsWPFWindowHelper.BringWindowToFront(App.Current.MainWindow);
    }

    private void ActionShow(object state)
    {
      try
      {
        PWDebug.TraceIn();
        bool successful = false;

        ActionParameter actionpar = state as ActionParameter;
        AsyncResult<bool> asyncresult = actionpar.AsyncResult as AsyncResult<bool>;
        Exception exception = null;

        try
        {
          ShowWindow();
          successful = true;
        }
        catch (Exception ex)
        {
          exception = ex;
        }

        if (ShowEvent != null)
        {
          ShowEvent(this, new QuaneVelEventActionBaseArgs(actionpar.InvokeId, successful, exception));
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
    /// Same pattern as BeginSetCaption but without a payload, and the show runs on the GUI thread.
    /// </summary>
    public IAsyncResult BeginShow(string invokeid, AsyncCallback callback, Object state)
    {
      return AsyncResultFactory.StartAction(
        new ActionParameter(new AsyncResult<bool>(callback, state), invokeid), 
        ActionShow,
        ((App)App.Current).PWApp.PWPO.GUIThreadInvoker);
    }

    public bool EndShow(IAsyncResult asyncResult)
    {
      return AsyncResultFactory.EndActionBool(asyncResult);
    }

    #endregion

    #endregion

    #region IQuaneVelBaseInformation Member

    public IQuaneVelDescriptor Source
    {
      get { return m_Source; }
    }

    public QuaneVelEnumUserinterfaceType UiTyp
    {
      get { return m_UiTyp; }
    }

    public string UiTypInfo
    {
      get { return m_UiTypInfo; }
    }

    #endregion

    #region IQuaneVelAsyncActionStop Member

    public event EventHandler<QuaneVelEventCancelBaseArgs> UnloadValidEvent;

    public event EventHandler<QuaneVelEventActionBaseArgs> UnloadEvent;

    /// <summary>
    /// Closing can be vetoed. If any UnloadValidEvent handler sets Cancel, the window stays open
    /// and the result completes with QuaneVelExceptionValidCancel.
    /// </summary>
    private void ActionUnload(object state)
    {
      try
      {
        PWDebug.TraceIn();

        bool successful = false;
        
        ActionParameter actionpar = state as ActionParameter;
        AsyncResult<bool> asyncresult = actionpar.AsyncResult as AsyncResult<bool>;
        Exception exception = null;

        try
        {
          // Each call gets a new args object, so Cancel starts false and only an UnloadValidEvent
          // handler can set it.
          QuaneVelEventCancelBaseArgs ea = new QuaneVelEventCancelBaseArgs(actionpar.InvokeId);
          if (UnloadValidEvent != null)
          {
            UnloadValidEvent(this, ea);
          }

          if (ea.Cancel == true)
          {
            exception = new QuaneVelExceptionValidCancel();
          }
          else
          {
            // Close leads to OnClosing, which removes the window from PWPO.
            this.Close();
            successful = true;
          }
        }
        catch (Exception ex)
        {
          exception = ex;
        }

        if (UnloadEvent != null)
        {
          UnloadEvent(this, new QuaneVelEventActionBaseArgs(actionpar.InvokeId, successful, exception));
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
    /// Both overloads start the same ActionUnload on the GUI thread.
    /// </summary>
    public IAsyncResult BeginUnload(string invokeid, bool verbose, AsyncCallback callback, Object state)
    {
      return AsyncResultFactory.StartAction(
        new ActionParameter(new AsyncResult<bool>(callback, state), invokeid), 
        ActionUnload,
        ((App)App.Current).PWApp.PWPO.GUIThreadInvoker);
    }

    public IAsyncResult BeginUnload(string invokeid, AsyncCallback callback, Object state)
    {
      return AsyncResultFactory.StartAction(
        new ActionParameter(new AsyncResult<bool>(callback, state), invokeid), 
        ActionUnload,
        ((App)App.Current).PWApp.PWPO.GUIThreadInvoker);
    }

    public bool EndUnload(IAsyncResult asyncResult)
    {
      return AsyncResultFactory.EndActionBool(asyncResult);
    }

    public bool CancelUnload(IAsyncResult result)
    {
      return false;
    }

    #endregion

    #endregion

    #region IQuaneVelDescriptor Member

    public string Version
    {
      get { return m_PWBaseDesc.Version; }
    }

    #endregion

    /// <summary>
    /// Subclasses override this; wpfProgress reports progress.
    /// </summary>
    public virtual QuaneVelEnumWindowTyp WindowTyp
    {
      get { return QuaneVelEnumWindowTyp.unknown; }
    }

    #region IQuaneVelInfomation Member

    public string Company
    {
      get { return m_PWBaseInfo.Company; }
    }

    public Icon CompanyIcon
    {
      get { return m_PWBaseInfo.CompanyIcon; }
    }

    /// <summary>
    /// A fixed text, unlike the other information members, which are read from the clsPWBaseCls
    /// object.
    /// </summary>
    public string Description
    {
      get { return "QuaneVel Window"; }
    }

    public Icon Icon
    {
      get { return m_PWBaseInfo.Icon; }
    }

    #endregion
  }
}
