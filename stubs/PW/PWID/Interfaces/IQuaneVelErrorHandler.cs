// Stand-in for the maker's PWID library: the core's error list.
using System;
using System.Collections.ObjectModel;
using PWID.Classes;
using PWID.EventArgs;

namespace PWID.Interfaces
{
    public interface IQuaneVelErrorHandler
    {
        ReadOnlyCollection<QuaneVelErrorDescriptor> Collection { get; }

        event EventHandler<QuaneVelEventActionErrorDescriptorArgs> AddEvent;

        event EventHandler<QuaneVelEventActionBaseArgs> ClearEvent;

        /// <summary>Empties the list and raises ClearEvent.</summary>
        IAsyncResult BeginClear(string invokeid, AsyncCallback callback, object state);

        /// <summary>Marks every entry acknowledged.</summary>
        IAsyncResult BeginAcknowledge(string invokeid, AsyncCallback callback, object state);
    }
}
