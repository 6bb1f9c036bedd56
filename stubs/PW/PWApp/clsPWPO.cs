// Stand-in for the maker's PWApp application core: the presentation objects (PWPO) - system information,
// the GUI thread invoker, the windows the core asks the frame to show, the project node actions and the
// add-ins. clsPWPO lives in PWUtil5, the maker namespace the front end's casts to it import.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using PWApp;
using PWID;
using PWID.Classes;
using PWID.Enumerations;
using PWID.Interfaces;

namespace PWUtil5
{
    public class clsPWPO : IQuaneVelUIKernel2
    {
        private readonly clsPWApplication m_Core;
        private readonly List<IQuaneVelWindow> m_Windows = new List<IQuaneVelWindow>();
        private readonly List<IQuaneVelAddinKernel> m_Addins = new List<IQuaneVelAddinKernel>();

        internal clsPWPO(clsPWApplication core, string settingskey)
        {
            m_Core = core;
            SystemInformation = new clsSystemInformation(settingskey);
            GUIThreadInvoker = new clsGUIThreadInvoker(Dispatcher.CurrentDispatcher);
            Action = new clsPOAction(core);
        }

        public string Id => "PWPO";
        public string Version => typeof(clsPWPO).Assembly.GetName().Version.ToString();
        public QuaneVelEnumObjectTyp ObjectTyp => QuaneVelEnumObjectTyp.UserInterface;
        public clsSystemInformation SystemInformation { get; }
        public IQuaneVelGUIThreadInvoker GUIThreadInvoker { get; }
        public clsPOAction Action { get; }

        /// <summary>The loaded add-ins.</summary>
        public ReadOnlyCollection<IQuaneVelAddinKernel> AddinCollection
        {
            get
            {
                lock (m_Addins)
                {
                    return m_Addins.ToList().AsReadOnly();
                }
            }
        }

        /// <summary>Asks the frame to show the user interface in the main window (restored first when minimised); completes with the window id.</summary>
        public IAsyncResult BeginShowWindow(string invokeid, IQuaneVelDescriptor src, QuaneVelEnumUserinterfaceType uityp, string uitypinfo, AsyncCallback callback, object state)
        {
            var ar = new AsyncResult<string>(a =>
            {
                try
                {
                    ((AsyncResult<string>)a).EndInvoke();
                }
                catch (Exception ex)
                {
                    m_Core.PWBO.ErrorHandler.Add(invokeid, ex);
                }

                callback?.Invoke(a);
            }, state);
            GUIThreadInvoker.BeginInvoke(new Action(() =>
            {
                if (m_Core.Frame.MainWindowState == QuaneVelEnumWindowState.Minimized)
                {
                    m_Core.Frame.MainWindowState = QuaneVelEnumWindowState.Normal;
                }

                var wnd = m_Core.Frame.ShowWindow(ar, invokeid, src, uityp, uitypinfo, null);
                AddWindow(wnd);
            }));
            return ar;
        }

        /// <summary>Asks the frame for a dialog window of the user interface and shows it modally.</summary>
        public IAsyncResult BeginShowModalWindow(string invokeid, IQuaneVelDescriptor src, QuaneVelEnumUserinterfaceType uityp, string uitypinfo, IQuaneVelControl pwctrl, AsyncCallback callback, object state)
        {
            return m_Core.Run(invokeid, callback, state, () =>
            {
                var wnd = m_Core.Frame.GetWindow(src, uityp, uitypinfo, null, pwctrl);
                AddWindow(wnd);
                try
                {
                    return m_Core.Frame.ShowDialog(wnd);
                }
                finally
                {
                    RemoveWindow(wnd);
                }
            });
        }

        public bool EndShowModalWindow(IAsyncResult ar)
        {
            return clsPWApplication.End<bool>(ar);
        }

        public IAsyncResult BeginGetWindowControl(IQuaneVelDescriptor src, QuaneVelEnumUserinterfaceType uityp, string uitypinfo, IQuaneVelControl pwctrl, AsyncCallback callback, object state)
        {
            return m_Core.Run("", callback, state, () =>
            {
                var wnd = m_Core.Frame.GetWindowControl(src, uityp, uitypinfo, pwctrl);
                AddWindow(wnd);
                return wnd;
            });
        }

        public IQuaneVelWindow EndGetWindowControl(IAsyncResult ar)
        {
            return clsPWApplication.End<IQuaneVelWindow>(ar);
        }

        /// <summary>An unloaded window leaves the core's list of open windows.</summary>
        public void RemoveWindow(IQuaneVelWindow wnd)
        {
            lock (m_Windows)
            {
                m_Windows.Remove(wnd);
            }
        }

        /// <summary>Unloads the windows showing the nodes (devices that leave the project).</summary>
        internal void UnloadWindows(ICollection<clsProjectNode> nodes)
        {
            List<IQuaneVelWindow> windows;
            lock (m_Windows)
            {
                windows = m_Windows.Where(w => w.Source is clsProjectNode node && nodes.Contains(node)).ToList();
            }

            foreach (var wnd in windows)
            {
                wnd.BeginUnload(clsGuid.GetGuid(false), null, null);
            }
        }

        private void AddWindow(IQuaneVelWindow wnd)
        {
            lock (m_Windows)
            {
                if (wnd != null && !m_Windows.Contains(wnd))
                {
                    m_Windows.Add(wnd);
                }
            }
        }

        /// <summary>
        /// Reads the add-in list beside the application (Addins.txt, one add-in a line:
        /// "assembly|class|name|manufacturer|load at start 0/1|protected 0/1") and loads those to be loaded at start.
        /// </summary>
        internal void LoadAddins()
        {
            var file = Path.Combine(SystemInformation.Path, "Addins.txt");
            var lines = File.Exists(file) ? File.ReadAllLines(file) : new string[0];
            AddinDescriptionCollection = lines.Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")).Select(l => l.Split('|'))
                .Select(p => (QuaneVelAddinDescription)new clsAddinDescription(this, p)).ToList().AsReadOnly();
            foreach (var desc in AddinDescriptionCollection.Where(d => d.LoadAtStart))
            {
                try
                {
                    AddAddin((IQuaneVelAddinKernel)modAssemby.LoadObject(desc.Assembly, desc.ClassName, "", "IQuaneVelAddinKernel", "Addin", this));
                }
                catch (Exception ex)
                {
                    m_Core.PWBO.ErrorHandler.Add("", ex);
                }
            }
        }

        /// <summary>Every add-in of the add-in list, loaded or not.</summary>
        public ReadOnlyCollection<QuaneVelAddinDescription> AddinDescriptionCollection { get; private set; } = new List<QuaneVelAddinDescription>().AsReadOnly();

        public void AddAddin(IQuaneVelAddinKernel addin)
        {
            lock (m_Addins)
            {
                m_Addins.Add(addin);
            }
        }

        public void RemoveAddin(IQuaneVelAddinKernel addin)
        {
            lock (m_Addins)
            {
                m_Addins.Remove(addin);
            }

            (addin as IDisposable)?.Dispose();
        }

        internal void UnloadAddins()
        {
            foreach (var addin in AddinCollection.ToList())
            {
                RemoveAddin(addin);
            }
        }

        /// <summary>An entry of the add-in list whose load-at-start choice is kept in the settings.</summary>
        private class clsAddinDescription : QuaneVelAddinDescription
        {
            private readonly clsPWPO m_PWPO;

            public clsAddinDescription(clsPWPO pwpo, string[] p)
                : base(p[1], p[2], p[3], p[0], p[1], clsRegistry.GetRegValueString(pwpo.SystemInformation.KeySettings, "Addins", "", p[1], p[4]) == "1", p[5] == "1")
            {
                m_PWPO = pwpo;
            }

            public override bool LoadAtStart
            {
                get => base.LoadAtStart;
                set
                {
                    base.LoadAtStart = value;
                    clsRegistry.SetRegValue(m_PWPO.SystemInformation.KeySettings, "Addins", "", ClassName, value ? "1" : "0");
                }
            }
        }
    }

    /// <summary>Folders and settings keys of the program.</summary>
    public class clsSystemInformation
    {
        internal clsSystemInformation(string settingskey)
        {
            Path = AppDomain.CurrentDomain.BaseDirectory;
            KeySettings = settingskey;
        }

        /// <summary>The application folder, ending with a backslash.</summary>
        public string Path { get; }
        public string TemplatePath => System.IO.Path.Combine(Path, "Templates");
        public string XMLSchemaPath => System.IO.Path.Combine(Path, "XMLSchema");
        public string KeySettings { get; }
        public string LocalMachineRegistryPath => KeySettings;
    }

    /// <summary>Runs delegates on the WPF dispatcher the core was started on.</summary>
    public class clsGUIThreadInvoker : IQuaneVelGUIThreadInvoker
    {
        private readonly Dispatcher m_Dispatcher;

        public clsGUIThreadInvoker(Dispatcher dispatcher)
        {
            m_Dispatcher = dispatcher;
        }

        public bool InvokeRequired => !m_Dispatcher.CheckAccess();

        public IAsyncResult BeginInvoke(Delegate method, params object[] args)
        {
            var ar = new AsyncResult<object>(null, null);
            m_Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    ar.SetAsCompleted(method.DynamicInvoke(args), false);
                }
                catch (Exception ex)
                {
                    ar.SetAsCompleted(ex, false);
                }
            }));
            return ar;
        }

        public object Invoke(Delegate method, params object[] args)
        {
            return InvokeRequired ? m_Dispatcher.Invoke(method, args) : method.DynamicInvoke(args);
        }
    }
}
