// Stand-in for the maker's PWID library: what the application core asks of the frame (the WPF App):
// windows, dialogs, progress, main window state and shutdown.
using System;
using System.Collections.ObjectModel;
using PWID.Enumerations;
using PWID.EventArgs;
using PWUtil5;

namespace PWID.Interfaces
{
    public interface IQuaneVelFrameConnector
    {
        /// <summary>Id of the mutex that keeps a single instance of the program.</summary>
        string SingleMutexId { get; }

        QuaneVelEnumWindowState MainWindowState { get; set; }

        IQuaneVelWindow GetProgressWindow(string id, string invokeid, EventHandler<QuaneVelEventWindowArgs> windowloadedcallback, string title, IQuaneVelDescriptor src);

        IQuaneVelWindow GetWindow(IQuaneVelDescriptor source, QuaneVelEnumUserinterfaceType uityp, string uitypinfo, EventHandler<QuaneVelEventWindowArgs> windowloadedcallback, IQuaneVelControl pwctrl);

        IQuaneVelWindow GetWindowControl(IQuaneVelDescriptor source, QuaneVelEnumUserinterfaceType uityp, string uitypinfo, IQuaneVelControl pwctrl);

        /// <summary>Asks whether the changed parameters are to be kept (MB_Yes, MB_No or MB_Cancel).</summary>
        QuaneVelEnumMessageReturn ShowParameterChangedDialog();

        /// <summary>Shows the user interface in the frame; result, when given, completes with the window id or the error.</summary>
        IQuaneVelWindow ShowWindow(AsyncResult<string> result, string invokeid, IQuaneVelDescriptor src, QuaneVelEnumUserinterfaceType typ, string typinfo, IQuaneVelControl ctrl);

        /// <summary>Runs beginaction/endaction under a modal progress window; returns endaction's result, or defresult.</summary>
        object ShowProgressDialog(clsProgressWindowResources resources, Func<object[], AsyncCallback, object, IAsyncResult> beginaction, Func<IAsyncResult, object> endaction, Func<bool> cancelaction, object defresult, params object[] args);

        /// <summary>Runs the actions one after another in a modal dialog; false when cancelled.</summary>
        bool ShowAsyncActionDialog(string title, ReadOnlyCollection<IQuaneVelAsyncActionProvider> actionlist);

        /// <summary>Lets the user choose a catalogue entry to add under the node; null when cancelled.</summary>
        IQuaneVelCatalogueNode ShowSelectCatalogueNodeDialog(IQuaneVelProjectNode parentcataloguenode);

        void SetNonModalProgress(IQuaneVelDescriptor src, float progressvalue, string progressstatetext);

        bool ShowDialog(IQuaneVelWindow pwwnd);

        void Shutdown();
    }
}
