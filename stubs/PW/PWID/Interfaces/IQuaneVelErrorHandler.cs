// Stand-in for the maker's PWID library: the core's error list.
using System;
using PWID.EventArgs;

namespace PWID.Interfaces
{
    public interface IQuaneVelErrorHandler
    {
        event EventHandler<QuaneVelEventActionErrorDescriptorArgs> AddEvent;

        event EventHandler<QuaneVelEventActionBaseArgs> ClearEvent;
    }
}
