// Stand-in for the maker's PWID library: runs delegates on the user interface thread.
using System;

namespace PWID.Interfaces
{
    public interface IQuaneVelGUIThreadInvoker
    {
        /// <summary>True when the caller is not on the user interface thread.</summary>
        bool InvokeRequired { get; }

        /// <summary>Queues the delegate on the user interface thread and returns at once.</summary>
        IAsyncResult BeginInvoke(Delegate method, params object[] args);

        /// <summary>Runs the delegate on the user interface thread and returns its result.</summary>
        object Invoke(Delegate method, params object[] args);
    }
}
