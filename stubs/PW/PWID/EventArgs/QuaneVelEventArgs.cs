// Stand-in for the maker's PWID library: event arguments of the PWID events (invoke id, outcome, payload).
using System;
using PWID.Classes;
using PWID.Interfaces;

namespace PWID.EventArgs
{
    /// <summary>Base of all PWID event arguments: the invoke id of the call that raised the event.</summary>
    public class QuaneVelEventBaseArgs : System.EventArgs
    {
        public QuaneVelEventBaseArgs(string invokeid)
        {
            InvokeId = invokeid;
        }

        public string InvokeId { get; private set; }
    }

    /// <summary>Outcome of an asynchronous action: success flag and the error that stopped it, if any.</summary>
    public class QuaneVelEventActionBaseArgs : QuaneVelEventBaseArgs
    {
        public QuaneVelEventActionBaseArgs(string invokeid, bool result, Exception error) : base(invokeid)
        {
            Success = result;
            Exception = error;
        }

        public bool Success { get; private set; }

        public Exception Exception { get; private set; }
    }

    /// <summary>Asks the handlers whether an action may go on; any handler may set Cancel.</summary>
    public class QuaneVelEventCancelBaseArgs : QuaneVelEventBaseArgs
    {
        public QuaneVelEventCancelBaseArgs(string invokeid) : base(invokeid)
        {
        }

        public bool Cancel { get; set; }
    }

    /// <summary>Tells that a window is loaded.</summary>
    public class QuaneVelEventWindowArgs : QuaneVelEventBaseArgs
    {
        public QuaneVelEventWindowArgs(string invokeid, IQuaneVelWindow window) : base(invokeid)
        {
            Window = window;
        }

        public IQuaneVelWindow Window { get; private set; }
    }

    /// <summary>Outcome of an action on a project node (e.g. the selection changed to ProjectNode).</summary>
    public class QuaneVelEventActionProjectNodeArgs : QuaneVelEventActionBaseArgs
    {
        public QuaneVelEventActionProjectNodeArgs(string invokeid, bool result, Exception error, IQuaneVelProjectNode projectnode)
            : base(invokeid, result, error)
        {
            ProjectNode = projectnode;
        }

        public IQuaneVelProjectNode ProjectNode { get; private set; }
    }

    /// <summary>Tells that an entry was added to the error list.</summary>
    public class QuaneVelEventActionErrorDescriptorArgs : QuaneVelEventActionBaseArgs
    {
        public QuaneVelEventActionErrorDescriptorArgs(string invokeid, bool result, Exception error, QuaneVelErrorDescriptor errordescriptor)
            : base(invokeid, result, error)
        {
            Error = errordescriptor;
        }

        public QuaneVelErrorDescriptor Error { get; private set; }
    }
}
