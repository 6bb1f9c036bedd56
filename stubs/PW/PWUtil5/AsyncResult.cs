// Stand-in for the maker's PWUtil5 library: the IAsyncResult pieces behind every Begin/End pair.
using System;
using System.Threading;
using System.Windows;
using PWID.Interfaces;

namespace PWUtil5
{
    /// <summary>
    /// An IAsyncResult that is completed once, with or without an error; EndInvoke waits for the
    /// completion and rethrows the error.
    /// </summary>
    public class AsyncResultNoResult : IAsyncResult
    {
        private readonly AsyncCallback m_Callback;
        private readonly ManualResetEvent m_Done = new ManualResetEvent(false);
        private Exception m_Exception;
        private int m_Completed;

        public AsyncResultNoResult(AsyncCallback callback, object state)
        {
            m_Callback = callback;
            AsyncState = state;
        }

        public object AsyncState { get; private set; }

        public WaitHandle AsyncWaitHandle => m_Done;

        public bool CompletedSynchronously { get; private set; }

        public bool IsCompleted => m_Done.WaitOne(0);

        /// <summary>
        /// A null exception completes successfully. Only the first completion counts.
        /// </summary>
        public void SetAsCompleted(Exception exception, bool completedsynchronously = false)
        {
            if (Interlocked.Exchange(ref m_Completed, 1) != 0)
            {
                throw new InvalidOperationException("The result has already been completed.");
            }
            m_Exception = exception;
            CompletedSynchronously = completedsynchronously;
            m_Done.Set();
            m_Callback?.Invoke(this);
        }

        public void EndInvoke()
        {
            m_Done.WaitOne();
            if (m_Exception != null)
            {
                throw m_Exception;
            }
        }
    }

    /// <summary>
    /// An async result carrying a value of type TResult.
    /// </summary>
    public class AsyncResult<TResult> : AsyncResultNoResult
    {
        private TResult m_Result;

        public AsyncResult(AsyncCallback callback, object state)
            : base(callback, state)
        {
        }

        public void SetAsCompleted(TResult result, bool completedsynchronously = false)
        {
            m_Result = result;
            SetAsCompleted((Exception)null, completedsynchronously);
        }

        public new TResult EndInvoke()
        {
            base.EndInvoke();
            return m_Result;
        }
    }

    /// <summary>
    /// What an action started by AsyncResultFactory receives: the result to complete and the
    /// invoke id of the request.
    /// </summary>
    public class ActionParameter
    {
        public ActionParameter(IAsyncResult asyncresult, string invokeid)
        {
            AsyncResult = asyncresult;
            InvokeId = invokeid;
        }

        public IAsyncResult AsyncResult { get; private set; }

        public string InvokeId { get; private set; }
    }

    public class ActionParameterResult1<T1> : ActionParameter
    {
        public ActionParameterResult1(IAsyncResult asyncresult, string invokeid, T1 result1)
            : base(asyncresult, invokeid)
        {
            Result1 = result1;
        }

        public T1 Result1 { get; private set; }
    }

    public class ActionParameterResult2<T1, T2> : ActionParameterResult1<T1>
    {
        public ActionParameterResult2(IAsyncResult asyncresult, string invokeid, T1 result1, T2 result2)
            : base(asyncresult, invokeid, result1)
        {
            Result2 = result2;
        }

        public T2 Result2 { get; private set; }
    }

    /// <summary>
    /// Starts an action with its parameter and ends it by waiting for its async result.
    /// </summary>
    public static class AsyncResultFactory
    {
        /// <summary>
        /// With an invoker the action runs on the GUI thread, posted there from other threads.
        /// Started on the GUI thread it runs inline, so an End called right after cannot block
        /// the thread the action needs; otherwise it runs on a pool thread.
        /// </summary>
        public static IAsyncResult StartAction(ActionParameter parameter, Action<object> action, IQuaneVelGUIThreadInvoker invoker = null)
        {
            bool onguithread = (Application.Current != null) && Application.Current.Dispatcher.CheckAccess();
            if ((invoker != null) && invoker.InvokeRequired)
            {
                invoker.BeginInvoke(action, parameter);
            }
            else if ((invoker != null) || onguithread)
            {
                action(parameter);
            }
            else
            {
                ThreadPool.QueueUserWorkItem(new WaitCallback(action), parameter);
            }
            return parameter.AsyncResult;
        }

        public static void EndAction(IAsyncResult asyncresult)
        {
            ((AsyncResultNoResult)asyncresult).EndInvoke();
        }

        public static bool EndActionBool(IAsyncResult asyncresult)
        {
            return ((AsyncResult<bool>)asyncresult).EndInvoke();
        }
    }
}
