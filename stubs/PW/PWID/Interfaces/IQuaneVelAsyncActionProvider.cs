// Stand-in for the maker's PWID library: one action of a queue the frame runs one after another
// (IQuaneVelFrameConnector.ShowAsyncActionDialog).
using System;

namespace PWID.Interfaces
{
    public interface IQuaneVelAsyncActionProvider
    {
        string Caption { get; }

        /// <summary>State text of the running action; MessageTextChanged tells when it changes.</summary>
        string MessageText { get; }

        event EventHandler MessageTextChanged;

        /// <summary>Starts the action; the callback runs when it is done. Null when it cannot start.</summary>
        IAsyncResult BeginAction(string invokeid, AsyncCallback callback, object state);

        bool EndAction(IAsyncResult asyncResult);

        void CancelAction();
    }
}
