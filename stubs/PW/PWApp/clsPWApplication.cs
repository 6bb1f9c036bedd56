// Stand-in for the maker's PWApp application core: the running core object that holds the business
// objects (PWBO), the presentation objects (PWPO), the user administration (PWUA), the project actions
// and the program parameters, and that calls the frame back through IQuaneVelFrameConnector.
using System;
using System.Threading;
using PWID.Interfaces;
using PWUtil5;

namespace PWApp
{
    public class clsPWApplication
    {
        private Mutex m_SingleMutex;

        public clsPWApplication(IQuaneVelFrameConnector frame, string settingskey)
        {
            Current = this;
            Frame = frame;
            PWPO = new clsPWPO(this, settingskey);
            PWBO = new clsPWBO(this);
            PWUA = new clsPWUA(this);
            PWBOAction = new PWBOAction(this);
        }

        /// <summary>The running core (the static project actions and the add-ins act on it).</summary>
        public static clsPWApplication Current { get; private set; }
        internal IQuaneVelFrameConnector Frame { get; }
        public clsPWBO PWBO { get; }
        public clsPWPO PWPO { get; }
        public clsPWUA PWUA { get; }
        public PWBOAction PWBOAction { get; }

        /// <summary>Owner of the core's own dialogs: the splash window while starting, then the main window.</summary>
        public System.Windows.Forms.IWin32Window Owner { get; set; }

        /// <summary>
        /// Starts the core: with singleinstance a second start fails when the frame's mutex is
        /// already taken; then the catalogue and the add-ins are loaded.
        /// </summary>
        public bool Initialize(bool singleinstance)
        {
            if (singleinstance)
            {
                m_SingleMutex = new Mutex(true, Frame.SingleMutexId, out bool creatednew);
                if (!creatednew)
                {
                    m_SingleMutex.Dispose();
                    m_SingleMutex = null;
                    return false;
                }
            }

            PWBO.Catalogue.Load();
            PWPO.LoadAddins();
            PWBO.Log.Add("Core started");
            return true;
        }

        public void Shutdown()
        {
            PWBO.Clear();
            PWPO.UnloadAddins();
            PWBO.Log.Add("Core stopped");
            m_SingleMutex?.Dispose();
        }

        /// <summary>
        /// Runs a core action as a Begin call: on the GUI thread (inline when called there), or with
        /// worker on a thread of its own (device transfers). A failure goes to the error list and
        /// is rethrown by the End call.
        /// </summary>
        internal IAsyncResult Run<T>(string invokeid, AsyncCallback callback, object state, Func<T> work, bool worker = false)
        {
            var par = new ActionParameter(new AsyncResult<T>(callback, state), invokeid);
            Action<object> action = p =>
            {
                var ar = (AsyncResult<T>)((ActionParameter)p).AsyncResult;
                try
                {
                    ar.SetAsCompleted(work(), false);
                }
                catch (Exception ex)
                {
                    PWBO.ErrorHandler.Add(invokeid, ex);
                    ar.SetAsCompleted(ex, false);
                }
            };
            if (worker)
            {
                ThreadPool.QueueUserWorkItem(new WaitCallback(action), par);
                return par.AsyncResult;
            }

            return AsyncResultFactory.StartAction(par, action, PWPO.GUIThreadInvoker);
        }

        /// <summary>
        /// Runs work on a worker thread behind the frame's progress window, which shows what work
        /// reports; returns when the work has ended and rethrows its error. Cancel in the window
        /// stops the work at its next report.
        /// </summary>
        internal void RunWithProgressWindow(string invokeid, string title, IQuaneVelDescriptor src, Action<Action<float, string>> work)
        {
            Exception error = null;
            using (var done = new ManualResetEvent(false))
            {
                // The window's cancel token lives while its loaded callback runs, so the work runs in it.
                var wnd = Frame.GetProgressWindow(clsGuid.GetGuid(false), invokeid, (s, e) =>
                {
                    try
                    {
                        work((progress, text) =>
                        {
                            ((IQuaneVelWindow1)e.Window).ProgressCancellationToken.ThrowIfCancellationRequested();
                            e.Window.EndProgress(e.Window.BeginProgress(progress, text, null, null));
                        });
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }

                    done.Set();
                    e.Window.BeginUnload(invokeid, null, null);
                }, title, src);
                wnd.EndShow(wnd.BeginShow(invokeid, null, null));
                // Cancel closes the window before the work has seen it.
                done.WaitOne();
            }

            if (error != null)
            {
                throw error;
            }
        }

        /// <summary>Ends the program on request (e.g. of an add-in): the project is closed first, then the frame is shut down.</summary>
        public bool Exit()
        {
            if (!PWBOAction.CloseProject())
            {
                return false;
            }

            Frame.Shutdown();
            return true;
        }

        internal static T End<T>(IAsyncResult ar)
        {
            return ((AsyncResult<T>)ar).EndInvoke();
        }
    }
}
