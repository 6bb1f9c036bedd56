/*
 * Acts as a window object with no visual of its own: it holds a title and the latest progress
 * value and text, and passes changes on to callbacks given at construction. Each Begin method
 * packs its arguments with a new async result and hands them to AsyncResultFactory.StartAction
 * together with the matching private Action method. That method updates the fields, raises its
 * events and then completes the async result with either a bool or the caught exception, and the
 * End method collects it. Show runs the window-loaded callback through the GUI thread invoker, and
 * progress updates run the progress callback. Unload, unless an UnloadValidEvent handler cancels
 * it, resets the progress and notifies the progress callback one last time. It then drops both
 * callbacks, so later Show and Progress calls no longer reach them.
 */
using PWID;
using PWID.EventArgs;
using PWID.Interfaces;
using PWUtil5;
using System;


namespace QuaneVel.Classes.General
{
    internal class clsQuaneVelProgressWindow : clsPWBase, IQuaneVelWindow, IQuaneVelDescriptor
    {
        #region Members
        /// <summary>
        /// Used only by ActionShow to run the window-loaded callback. ActionShow calls it whenever
        /// that callback is set, so it is expected to be non-null in that case.
        /// </summary>
        private IQuaneVelGUIThreadInvoker m_GuiThreadInvoker = null;
        private IQuaneVelDescriptor m_Source = null;
        private string m_InvokeId = "";
        private string m_Title = "";
        /// <summary>
        /// Cleared by a successful unload, after which Show still completes but calls no callback.
        /// </summary>
        private EventHandler<QuaneVelEventWindowArgs> m_WindowloadedCallback = null;
        /// <summary>
        /// Called after each progress update, and once more by unload with value 0 and empty text
        /// before it is cleared.
        /// </summary>
        private Action<clsQuaneVelProgressWindow> m_ProgressCallback = null;
        /// <summary>
        /// Stored exactly as passed to BeginProgress; nothing clamps it to the documented 0..1
        /// range.
        /// </summary>
        private float m_ProgressValue = 0;
        private string m_ProgressStateText = "";
        #endregion

        #region Life time
        /// <summary>
        /// Creator
        /// </summary>
        /// <param name="guithreadinvoker">invoker on UI level</param>
        /// <param name="invokeid">invokeid</param>
        /// <param name="source">Descriptor</param>
        /// <param name="title">Title</param>
        /// <param name="windowloadedcallback">callback</param>
        /// <param name="progresscallback">callback</param>
        public clsQuaneVelProgressWindow(IQuaneVelGUIThreadInvoker guithreadinvoker, string invokeid, IQuaneVelDescriptor source, string title, EventHandler<QuaneVelEventWindowArgs> windowloadedcallback, Action<clsQuaneVelProgressWindow> progresscallback)
        {
            m_InvokeId = invokeid;
            m_Source = source;
            m_Title = title;
            m_WindowloadedCallback = windowloadedcallback;
            m_GuiThreadInvoker = guithreadinvoker;
            m_ProgressCallback = progresscallback;
        }
        #endregion

        #region Progress
        /// <summary>
        /// Current progress content
        /// </summary>
        public string ProgressStateText
        {
            get
            {
                return m_ProgressStateText;
            }
        }


        /// <summary>
        /// Current progress range 0..1
        /// </summary>
        public float ProgressValue
        {
            get
            {
                return m_ProgressValue;
            }
        }
        #endregion

        #region IQuaneVelWindow implementation
        /// <summary>
        /// Readonly tite of window
        /// </summary>
        public string Caption
        {
            get
            {
                return m_Title;
            }
        }
        /// <summary>
        /// Event for completation of SetCaption
        /// </summary>
        public event EventHandler<PWID.EventArgs.QuaneVelEventActionBaseArgs> SetCaptionEvent;
        /// <summary>
        /// Set caption of window
        /// </summary>
        /// <param name="state"></param>
        private void ActionSetCaption(Object state)
        {
            try
            {
                PWDebug.TraceIn();
                bool bret = false;
                // --- get parameters
                ActionParameterResult1<string> param = (ActionParameterResult1<string>)state;
                AsyncResult<bool> ar = param.AsyncResult as AsyncResult<bool>;
                Exception error = null;
                try
                {
                    m_Title = param.Result1;
                    bret = true;
                    // Copy the delegate to a local so that a handler removed on another thread
                    // between the null check and the call cannot leave a null delegate to invoke.
                    var signalcaption = SetCaptionEvent;
                    if (signalcaption != null)
                    {
                        // Handlers always see success with no error here, because the event is
                        // raised only after the title was stored. An exception thrown by a handler
                        // is caught below, and the call then completes with that error even though
                        // the title has already changed.
                        signalcaption(this, new QuaneVelEventActionBaseArgs(param.InvokeId, bret, error));
                    }
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                // --- signal outer world
                if (error != null)
                {
                    ar.SetAsCompleted(error, false);
                }
                else
                {
                    ar.SetAsCompleted(bret, false);
                }
                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }
        /// <summary>
        /// Set caption of window
        /// </summary>
        /// <param name="invokeid"></param>
        /// <param name="caption"></param>
        /// <returns></returns>
        public IAsyncResult BeginSetCaption(string invokeid, string caption, AsyncCallback callback, object state)
        {
            // The invoke id travels inside the parameters so that SetCaptionEvent can tag its
            // arguments with it, while the async result carries the caller's callback and state.
            return AsyncResultFactory.StartAction(new ActionParameterResult1<string>(new AsyncResult<bool>(callback, state), invokeid, caption), ActionSetCaption);
        }
        /// <summary>
        /// Wait for setting caption of window done
        /// </summary>
        /// <param name="asyncResult"></param>
        /// <returns></returns>
        public bool EndSetCaption(IAsyncResult asyncResult)
        {
            return AsyncResultFactory.EndActionBool(asyncResult);
        }
        /// <summary>
        /// Implemantaion of ProgressCallback
        /// </summary>
        private void ActionProgress(Object state)
        {
            try
            {
                PWDebug.TraceIn();
                // Result1 is the progress value and Result2 the state text, in the order
                // BeginProgress passed them.
                ActionParameterResult2<float, string> param = (ActionParameterResult2<float, string>)state;
                var ar = param.AsyncResult as AsyncResultNoResult;
                Exception error = null;
                try
                {
                    // Both fields are written before the callback runs, so the callback can read
                    // the new values through ProgressValue and ProgressStateText on the instance
                    // passed to it.
                    m_ProgressValue = param.Result1;
                    m_ProgressStateText = param.Result2;
                    // Read once, as an unload on another thread may clear the field meanwhile.
                    Action<clsQuaneVelProgressWindow> progresscallback = m_ProgressCallback;
                    if (progresscallback != null)
                    {
                        progresscallback(this);
                    }
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                // Progress has no result value, so this one call covers both outcomes; error is
                // null when storing and the callback succeeded.
                ar.SetAsCompleted(error, false);
                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }

        /// <summary>
        /// Called if new progress information is available
        /// </summary>
        /// <param name="progress">progress of current action</param>
        /// <param name="statetext">state of current action</param>
        /// <param name="callback"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public IAsyncResult BeginProgress(float progress, string statetext, AsyncCallback callback, object state)
        {
            // An empty invoke id is passed because ActionProgress raises no event that would carry
            // it.
            return AsyncResultFactory.StartAction(new ActionParameterResult2<float, string>(new AsyncResultNoResult(callback, state), "", progress, statetext), ActionProgress);
        }
        public void EndProgress(IAsyncResult asyncResult)
        {
            AsyncResultFactory.EndAction(asyncResult);
        }
        /// <summary>
        /// Event sended, if the window was shown
        /// </summary>
        public event EventHandler<QuaneVelEventActionBaseArgs> ShowEvent;
        public event EventHandler<QuaneVelEventBaseArgs> LoadedEvent;
        private void ActionShow(Object state)
        {
            try
            {
                PWDebug.TraceIn();
                bool bret = false;
                var param = (ActionParameter)state;
                var ar = param.AsyncResult as AsyncResult<bool>;
                Exception error = null;
                try
                {
                    bret = true;
                    // The callback receives this object both as sender and inside
                    // QuaneVelEventWindowArgs, tagged with the invoke id of the Show request.
                    if (m_WindowloadedCallback != null)
                    {
                        m_GuiThreadInvoker.Invoke(m_WindowloadedCallback, new object[] { this, new QuaneVelEventWindowArgs(param.InvokeId, this) });
                    }
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                // ShowEvent and LoadedEvent share one argument object and both fire even when the
                // callback threw. In that case bret is still true and the error is attached.
                var sargs = new QuaneVelEventActionBaseArgs(param.InvokeId, bret, error);
                var signalshow = ShowEvent;
                if (signalshow != null)
                {
                    signalshow(this, sargs);
                }
                var signalloaded = LoadedEvent;
                if (signalloaded != null)
                {
                    signalloaded(this, sargs);
                }
                // --- signal outer world
                if (error != null)
                {
                    ar.SetAsCompleted(error, false);
                }
                else
                {
                    // Reached only without error, so EndShow then yields true.
                    ar.SetAsCompleted(bret, false);
                }
                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }


        /// <summary>
        /// Set window visible
        /// </summary>
        public IAsyncResult BeginShow(string invokeid, AsyncCallback callback, object state)
        {
            // Show takes no data beyond the invoke id, so the plain ActionParameter carries just
            // the async result and id.
            return AsyncResultFactory.StartAction(new ActionParameter(new AsyncResult<bool>(callback, state), invokeid), ActionShow);
        }

        /// <summary>
        /// Wait for end of Show
        /// </summary>
        /// <param name="asyncResult"></param>
        /// <returns></returns>
        public bool EndShow(IAsyncResult asyncResult)
        {
            return AsyncResultFactory.EndActionBool(asyncResult);
        }

        /// <summary>
        /// Source of the UI
        /// </summary>
        public IQuaneVelDescriptor Source
        {
            get
            {
                return m_Source;
            }
        }

        /// <summary>
        /// Type of the window
        /// </summary>
        public PWID.Enumerations.QuaneVelEnumWindowTyp WindowTyp
        {
            get
            {
                return PWID.Enumerations.QuaneVelEnumWindowTyp.MemoryDevice;
            }
        }

        /// <summary>
        /// Typ of user interface
        /// </summary>
        public PWID.Enumerations.QuaneVelEnumUserinterfaceType UiTyp
        {
            get
            {
                return PWID.Enumerations.QuaneVelEnumUserinterfaceType.Unknown;
            }
        }

        /// <summary>
        /// Additional information of the ui type
        /// </summary>
        public string UiTypInfo
        {
            get
            {
                return "";
            }
        }
        public event EventHandler<PWID.EventArgs.QuaneVelEventCancelBaseArgs> UnloadValidEvent;
        public event EventHandler<PWID.EventArgs.QuaneVelEventActionBaseArgs> UnloadEvent;

        /// <summary>
        /// Unload asks the UnloadValidEvent handlers for permission, releases the callbacks if none
        /// vetoed, then reports the outcome through UnloadEvent and the async result.
        /// </summary>
        private void ActionUnload(Object state)
        {
            try
            {
                PWDebug.TraceIn();
                bool bret = false;
                var param = (ActionParameter)state;
                var ar = param.AsyncResult as AsyncResult<bool>;
                Exception error = null;
                try
                {
                    bret = true;
                    // A handler vetoes by setting Cancel on the shared argument, which makes bret
                    // false. With no handler attached, unload always goes ahead.
                    var signalvalid = UnloadValidEvent;
                    if (signalvalid != null)
                    {
                        var arg = new QuaneVelEventCancelBaseArgs(param.InvokeId);
                        signalvalid(this, arg);
                        bret = !arg.Cancel;
                    }
                    // -- clear references
                    if (bret)
                    {
                        // Progress is reset before the final callback so that the consumer sees 0
                        // and empty text. For example, a bar at 0.75 is cleared before the
                        // callback is dropped.
                        m_ProgressValue = 0f;
                        m_ProgressStateText = "";
                        if (m_ProgressCallback != null)
                        {
                            m_ProgressCallback(this);
                        }
                        // After these two lines, ActionProgress and ActionShow find null callbacks
                        // and skip them, while the events and async results still work.
                        m_ProgressCallback = null;
                        m_WindowloadedCallback = null;
                    }
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                // --- signal unload was processed
                var signalunload = UnloadEvent;
                if (signalunload != null)
                {
                    signalunload(this, new QuaneVelEventActionBaseArgs(param.InvokeId, bret, error));
                }
                // --- signal outer world
                if (error != null)
                {
                    ar.SetAsCompleted(error, false);
                }
                else
                {
                    // A vetoed unload ends here with false, so EndUnload returns false without an
                    // exception.
                    ar.SetAsCompleted(bret, false);
                }
                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }

        /// <summary>
        /// Unload window
        /// </summary>
        public IAsyncResult BeginUnload(string invokeid, AsyncCallback callback, object state)
        {
            // Unload uses the same parameter shape as Show: only the invoke id and an async result
            // returning bool.
            return AsyncResultFactory.StartAction(new ActionParameter(new AsyncResult<bool>(callback, state), invokeid), ActionUnload);
        }

        /// <summary>
        /// Wait for unload done
        /// </summary>
        /// <param name="asyncResult"></param>
        /// <returns></returns>
        public bool EndUnload(IAsyncResult asyncResult)
        {
            return AsyncResultFactory.EndActionBool(asyncResult);
        }
        #endregion
    }
}
