// Stand-in for the maker's PWID library: a window of the frame as the core drives it (Begin/End pairs
// for caption, progress, show and unload, each reported by an event).
using System;
using System.Threading;
using PWID.Enumerations;
using PWID.EventArgs;

namespace PWID.Interfaces
{
    public interface IQuaneVelWindow : IQuaneVelDescriptor
    {
        string Caption { get; }

        /// <summary>Descriptor whose user interface the window shows.</summary>
        IQuaneVelDescriptor Source { get; }

        QuaneVelEnumUserinterfaceType UiTyp { get; }

        string UiTypInfo { get; }

        event EventHandler<QuaneVelEventActionBaseArgs> SetCaptionEvent;

        IAsyncResult BeginSetCaption(string invokeid, string caption, AsyncCallback callback, object state);

        bool EndSetCaption(IAsyncResult asyncResult);

        IAsyncResult BeginProgress(float progress, string statetext, AsyncCallback callback, object state);

        void EndProgress(IAsyncResult asyncResult);

        event EventHandler<QuaneVelEventActionBaseArgs> ShowEvent;

        event EventHandler<QuaneVelEventBaseArgs> LoadedEvent;

        IAsyncResult BeginShow(string invokeid, AsyncCallback callback, object state);

        bool EndShow(IAsyncResult asyncResult);

        /// <summary>Raised before unloading; a handler that sets Cancel keeps the window.</summary>
        event EventHandler<QuaneVelEventCancelBaseArgs> UnloadValidEvent;

        event EventHandler<QuaneVelEventActionBaseArgs> UnloadEvent;

        IAsyncResult BeginUnload(string invokeid, AsyncCallback callback, object state);

        bool EndUnload(IAsyncResult asyncResult);
    }

    /// <summary>Window that can be unloaded quietly, whose unload can be cancelled, and whose progress can be cancelled.</summary>
    public interface IQuaneVelWindow1 : IQuaneVelWindow
    {
        CancellationToken ProgressCancellationToken { get; }

        IAsyncResult BeginUnload(string invokeid, bool verbose, AsyncCallback callback, object state);

        bool CancelUnload(IAsyncResult result);
    }
}
