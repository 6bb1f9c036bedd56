// Stand-in for the maker's PWApp application core: the business objects (PWBO) - catalogue, project,
// selection, clipboard, error list, log and diagnosis.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using PWID.Classes;
using PWID.EventArgs;
using PWID.Interfaces;
using PWID.Enumerations;
using PWID.Intern.Interfaces;

namespace PWApp
{
    public class clsPWBO : IQuaneVelKernelInt
    {
        private readonly clsPWApplication m_Core;

        internal clsPWBO(clsPWApplication core)
        {
            m_Core = core;
            Catalogue = new clsCatalogue(core);
            Project = new clsProject(core);
            ErrorHandler = new clsErrorHandler(core);
            Diagnosis = new clsDiagnosis(core);
            Clipboard = new clsClipboard();
        }

        public clsCatalogue Catalogue { get; }
        public clsProject Project { get; }
        public clsErrorHandler ErrorHandler { get; }
        public clsDiagnosis Diagnosis { get; }
        public clsClipboard Clipboard { get; }
        public clsLog Log { get; } = new clsLog();
        public clsBOAction Action { get; } = new clsBOAction();
        public IQuaneVelProjectNode SelectedProjectNode { get; private set; }

        /// <summary>The clipboard entry a paste inserts: the latest copied node.</summary>
        public IQuaneVelProjectNode SelectedClipboardNode => Clipboard.Collection.FirstOrDefault();

        /// <summary>The device objects (one per stand-in driver) the catalogue names.</summary>
        public ReadOnlyCollection<IQuaneVelDeviceInt> DeviceObjectCollection => Catalogue.DeviceObjects;

        public event EventHandler<QuaneVelEventActionProjectNodeArgs> SetSelectedProjectNodeEvent;

        public IAsyncResult BeginSetSelectedProjectNode(string invokeid, IQuaneVelProjectNode node, AsyncCallback callback, object state)
        {
            return m_Core.Run(invokeid, callback, state, () =>
            {
                SelectedProjectNode = node;
                SetSelectedProjectNodeEvent?.Invoke(this, new QuaneVelEventActionProjectNodeArgs(invokeid, true, null, node));
                return true;
            });
        }

        public bool EndSetSelectedProjectNode(IAsyncResult ar)
        {
            return clsPWApplication.End<bool>(ar);
        }

        /// <summary>Closes the project: devices go offline, the tree and the selection are emptied.</summary>
        internal void Clear()
        {
            Diagnosis.Stop();
            Project.Clear();
            if (SelectedProjectNode != null)
            {
                SelectedProjectNode = null;
                SetSelectedProjectNodeEvent?.Invoke(this, new QuaneVelEventActionProjectNodeArgs("", true, null, null));
            }
        }
    }

    public class clsBOAction
    {
        public event EventHandler<QuaneVelEventActionBaseArgs> ScanDeviceCatalogueEvent;

        internal void RaiseScanDeviceCatalogue(QuaneVelEventActionBaseArgs e)
        {
            ScanDeviceCatalogueEvent?.Invoke(this, e);
        }
    }

    /// <summary>Copies of project nodes (with their sub nodes), detached from the project; the latest first.</summary>
    public class clsClipboard
    {
        private readonly List<IQuaneVelProjectNode> m_List = new List<IQuaneVelProjectNode>();

        public ReadOnlyCollection<IQuaneVelProjectNode> Collection
        {
            get
            {
                lock (m_List)
                {
                    return m_List.ToList().AsReadOnly();
                }
            }
        }

        internal void Add(IQuaneVelProjectNode node)
        {
            lock (m_List)
            {
                m_List.Insert(0, node);
            }
        }
    }

    /// <summary>The core's log; the /PROT file log listens to LogEvent.</summary>
    public class clsLog
    {
        public event EventHandler<clsLogEventArgs> LogEvent;

        internal void Add(string text)
        {
            LogEvent?.Invoke(this, new clsLogEventArgs(DateTime.Now, text));
        }
    }

    public class clsLogEventArgs : System.EventArgs
    {
        public clsLogEventArgs(DateTime time, string text)
        {
            Time = time;
            Text = text;
        }

        public DateTime Time { get; }
        public string Text { get; }
    }

    /// <summary>The error list: failed core actions are added; clear empties it, acknowledge marks all entries.</summary>
    public class clsErrorHandler : IQuaneVelErrorHandler
    {
        private readonly clsPWApplication m_Core;
        private readonly List<QuaneVelErrorDescriptor> m_List = new List<QuaneVelErrorDescriptor>();

        internal clsErrorHandler(clsPWApplication core)
        {
            m_Core = core;
        }

        public ReadOnlyCollection<QuaneVelErrorDescriptor> Collection
        {
            get
            {
                lock (m_List)
                {
                    return m_List.ToList().AsReadOnly();
                }
            }
        }

        public event EventHandler<QuaneVelEventActionErrorDescriptorArgs> AddEvent;
        public event EventHandler<QuaneVelEventActionBaseArgs> ClearEvent;

        /// <summary>Adds a failure once, also when it passes through nested core actions.</summary>
        internal void Add(string invokeid, Exception ex)
        {
            if (ex.Data.Contains("PWApp.ErrorList"))
            {
                return;
            }

            ex.Data["PWApp.ErrorList"] = invokeid ?? "";
            var desc = new QuaneVelErrorDescriptor(DateTime.Now, ex.Source ?? "PWApp", ex.Message);
            lock (m_List)
            {
                m_List.Add(desc);
            }

            m_Core.PWBO.Log.Add("Error: " + ex.Message);
            AddEvent?.Invoke(this, new QuaneVelEventActionErrorDescriptorArgs(invokeid, false, ex, desc));
        }

        public IAsyncResult BeginClear(string invokeid, AsyncCallback callback, object state)
        {
            return m_Core.Run(invokeid, callback, state, () =>
            {
                lock (m_List)
                {
                    m_List.Clear();
                }

                ClearEvent?.Invoke(this, new QuaneVelEventActionBaseArgs(invokeid, true, null));
                return true;
            });
        }

        public IAsyncResult BeginAcknowledge(string invokeid, AsyncCallback callback, object state)
        {
            return m_Core.Run(invokeid, callback, state, () =>
            {
                lock (m_List)
                {
                    m_List.ForEach(e => e.Acknowledged = true);
                }

                return true;
            });
        }
    }

    /// <summary>
    /// Cyclic diagnosis: while active, every connected device is read through its driver, a second after
    /// the last round, and its progress is shown in the tree.
    /// </summary>
    public class clsDiagnosis
    {
        private readonly clsPWApplication m_Core;
        private Timer m_Timer;

        internal clsDiagnosis(clsPWApplication core)
        {
            m_Core = core;
        }

        public bool Active => m_Timer != null;

        public event EventHandler<QuaneVelEventBaseArgs> ActiveEvent;

        /// <summary>Started by the stand-in add-in's diagnosis menu.</summary>
        public IAsyncResult BeginStartDiagnosisUpdate(string invokeid, AsyncCallback callback, object state)
        {
            return m_Core.Run(invokeid, callback, state, () =>
            {
                if (m_Timer == null)
                {
                    m_Timer = new Timer(_ => Update(), null, 0, Timeout.Infinite);
                    ActiveEvent?.Invoke(this, new QuaneVelEventBaseArgs(invokeid));
                }

                return true;
            });
        }

        public IAsyncResult BeginCancelDiagnosisUpdate(string invokeid, AsyncCallback callback, object state)
        {
            return m_Core.Run(invokeid, callback, state, () =>
            {
                Stop();
                return true;
            });
        }

        public bool EndCancelDiagnosisUpdate(IAsyncResult ar)
        {
            return clsPWApplication.End<bool>(ar);
        }

        internal void Stop()
        {
            var timer = Interlocked.Exchange(ref m_Timer, null);
            if (timer != null)
            {
                timer.Dispose();
                ActiveEvent?.Invoke(this, new QuaneVelEventBaseArgs(""));
            }
        }

        private void Update()
        {
            foreach (var node in m_Core.PWBO.Project.AllNodes.Where(n => n.OnlineState == QuaneVelEnumNodeOnlineState.OnlineConnect))
            {
                try
                {
                    node.Device.ReadFromDevice(node, node.ReportProgress);
                }
                catch (Exception ex)
                {
                    m_Core.PWBO.ErrorHandler.Add("", ex);
                }
            }

            try
            {
                m_Timer?.Change(1000, Timeout.Infinite);
            }
            catch (ObjectDisposedException)
            {
                // stopped meanwhile
            }
        }
    }
}
