/*
 * Presents the error handler's messages as a bindable list, with commands to clear, acknowledge
 * and refresh the list, show one entry's details, and save the list to a log file. The list is a
 * snapshot: RefreshErrorList copies the handler's collection into m_ErrorList. It runs at
 * construction, after the clear and refresh commands, and whenever the handler raises its clear
 * event. That event may arrive on another thread, so its handler re-posts itself to the GUI thread
 * before touching the bound collection; Dispose removes the subscription.
 */
using System;
using System.ComponentModel;
using PWID.Classes;
using PWID.Interfaces;
using PWUtil.Language.Classes;
using PWUtil5;
using QuaneVel.Interfaces;
using QuaneVel.Classes.Helper;
using System.Windows.Input;
using PWUtil.WPF.Classes.General;
using PWUtil.WPF.Classes.ViewModel;
using System.Collections.ObjectModel;
using PWID.EventArgs;
using System.IO;

namespace QuaneVel.Classes.ViewModel
{
    public class clsVMErrorLogUI : clsVMUIChildContentBase
    {
        public const string CHASHKEY = "####ERRORLOGMESSAGE####";

        private const string CLNGSECTION = "ctrlErrorLogUI";
        private const string CDEF_CAPTION = "Message list";
        private const string CDEF_SHOWDETAILSCAPTION = "Show details";

        private clsCommand m_CommandClear;
        private clsCommand m_CommandRefresh;
        private clsCommand m_CommandSave;
        /// <summary>
        /// Set through the view's selection and read by the details command.
        /// </summary>
        private clsLogListItem m_SelectedItem = null;

        /// <summary>
        /// Always the same instance, emptied and refilled in place.
        /// </summary>
        private ObservableCollection<clsLogListItem> m_ErrorList = new ObservableCollection<clsLogListItem>();
        private string m_Caption = CDEF_CAPTION;
        private string m_ShowDetailsCaption = CDEF_SHOWDETAILSCAPTION;

        public clsVMErrorLogUI()
        {
            RefreshErrorList();

            m_CommandClear = new clsCommand(CommandClear_Action);
            m_CommandRefresh = new clsCommand(CommandRefresh_Action);
            m_CommandSave = new clsCommand(CommandSave_Action);
            CommandShowDetails = new clsCommand(CommandShowDetails_Action);

            ((QuaneVelNetWPF.App)System.Windows.Application.Current).PWApp.PWBO.ErrorHandler.ClearEvent += ErrorHandler_ClearEvent;
        }

        protected override bool Dispose(bool disposing)
        {
            if (disposing)
            {
                ((QuaneVelNetWPF.App)System.Windows.Application.Current).PWApp.PWBO.ErrorHandler.ClearEvent -= ErrorHandler_ClearEvent;
            }
            
            return base.Dispose(disposing);
        }

        public override string Title
        {
            get
            {
                return m_Caption;
            }
        }

        public System.Windows.Input.ICommand CommandClear
        {
            get
            {
                return m_CommandClear;
            }
        }

        public System.Windows.Input.ICommand CommandShowDetails { get; private set; }

        public System.Windows.Input.ICommand CommandRefresh
        {
            get
            {
                return m_CommandRefresh;
            }
        }

        public System.Windows.Input.ICommand CommandSave
        {
            get
            {
                return m_CommandSave;
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<clsLogListItem> ErrorList
        {
            get
            {
                return m_ErrorList;
            }
        }

        /// <summary>
        /// Always false; the list keeps the order of the handler's collection.
        /// </summary>
        public bool IsSorted
        {
            get
            {
                return false;
            }
        }

        public clsLogListItem SelectedItem
        {
            get
            {
                return m_SelectedItem;
            }
            set
            {
                m_SelectedItem = value;
                OnPropertyChanged("SelectedItem");
            }
        }

        public string ShowDetailsCaption
        {
            get
            {
                return this.m_ShowDetailsCaption;
            }
        }

        public override void SetLanguage(Language language)
        {
            // Title and ShowDetailsCaption are raised again afterwards so the bound texts switch
            // language.
            base.SetLanguage(language);
            
            this.m_Caption = language.GetString(CLNGSECTION, CLNGSECTION, CDEF_CAPTION);
            this.m_ShowDetailsCaption = language.GetString(CLNGSECTION, "ShowDetailsCaption", CDEF_SHOWDETAILSCAPTION);

            OnPropertyChanged("Title");
            OnPropertyChanged("ShowDetailsCaption");
        }
        
        /// <summary>
        /// fills the error list newly
        /// </summary>
        private void RefreshErrorList()
        {
            // Rebuilds from scratch: the list is cleared, then each descriptor is wrapped in a
            // clsLogListItem in collection order. An empty handler collection leaves an empty
            // list.
            ReadOnlyCollection<QuaneVelErrorDescriptor> collection = ((QuaneVelNetWPF.App)System.Windows.Application.Current).PWApp.PWBO.ErrorHandler.Collection;
            m_ErrorList.Clear();
            
            for (int i = 0; i < collection.Count; i++)
            {
                m_ErrorList.Add(new clsLogListItem(collection[i]));
            }

            OnPropertyChanged("ErrorList");
        }

        private void ErrorHandler_ClearEvent(object sender, PWID.EventArgs.QuaneVelEventActionBaseArgs e)
        {
            // Changes to an ObservableCollection bound in WPF must be made on the dispatcher
            // thread. When called elsewhere, the handler queues itself with the same arguments and
            // returns; the queued call then takes the else branch.
            if (this.PWApp.PWPO.GUIThreadInvoker.InvokeRequired)
            {
                this.PWApp.PWPO.GUIThreadInvoker.BeginInvoke(new Action<object, PWID.EventArgs.QuaneVelEventActionBaseArgs>(ErrorHandler_ClearEvent), sender, e);
            }
            else
            {
                this.RefreshErrorList();
            }
        }

        private void CommandClear_Action()
        {
            try
            {
                PWDebug.TraceIn();
                // Asks the error handler to clear, then reloads the list from whatever the handler
                // holds at that moment.
                PWApp.PWBO.ErrorHandler.BeginClear(clsGuid.GetGuid(), null, null);

                RefreshErrorList();
                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }

        private void CommandShowDetails_Action()
        {
            try
            {
                PWDebug.TraceIn();

                // Without a selection the command does nothing.
                if(this.SelectedItem != null)
                {
                    PWUtil.WPF.Windows.wndLogDetails.FactoryShowDialog(((QuaneVelNetWPF.App)System.Windows.Application.Current).PWApp.PWPO, System.Windows.Application.Current.MainWindow, this.SelectedItem);
                }

                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }

        private void CommandRefresh_Action()
        {
            try
            {
                PWDebug.TraceIn();
                // Acknowledges the handler's messages before reloading the list.
                PWApp.PWBO.ErrorHandler.BeginAcknowledge(clsGuid.GetGuid(), null, null);
                RefreshErrorList();
                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }

        private void CommandSave_Action()
        {
            try
            {
                PWDebug.TraceIn();

                // Stays empty if the dialog is cancelled, and then nothing is written.
                string filename = "";

                using (System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog())
                {
                    // The dialog asks before replacing an existing file; the StreamWriter below
                    // then overwrites the file instead of appending to it.
                    dlg.OverwritePrompt = true;
                    dlg.Filter = "Log Files (*.LOG)|*.LOG";
                    dlg.DefaultExt = "LOG";
                    dlg.FilterIndex = 0;

                    // The wrapper lets the WinForms dialog use the WPF main window as its owner.
                    if (dlg.ShowDialog(new PWUtil.WPF.Classes.General.clsFormsParentWrapper(((QuaneVelNetWPF.App)System.Windows.Application.Current).MainWindow)) == System.Windows.Forms.DialogResult.OK)
                    {
                        filename = dlg.FileName;
                    }
                }

                if (filename != "")
                {
                    using (StreamWriter sw = new StreamWriter(filename))
                    {
                        // Each entry becomes a header line "timestamp source" and a description
                        // indented by five spaces. Line breaks inside the description are indented
                        // too, so "a", NewLine, "b" is written as two lines that each start with
                        // five spaces.
                        foreach (var logitem in m_ErrorList)
                        {
                            sw.WriteLine(logitem.TimeStamp.ToString() + " " + logitem.Source);
                            sw.WriteLine("     " + logitem.Description.Replace(Environment.NewLine, Environment.NewLine + "     "));
                        }
                    }
                }
                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                // File errors, such as a path that cannot be written, end up here and are shown to
                // the user.
                PWDebug.ShowException(ex);
            }
        }
    }
}
