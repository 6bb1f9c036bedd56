// Stand-in for the maker's PWApp application core: the actions on project nodes (add, paste, copy,
// exchange, delete, connect, disconnect, load from and store to device, open a node's user interface).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PWID.Enumerations;
using PWID.Interfaces;

namespace PWApp
{
    public class clsPOAction
    {
        private readonly clsPWApplication m_Core;

        internal clsPOAction(clsPWApplication core)
        {
            m_Core = core;
        }

        private clsProject Project => m_Core.PWBO.Project;

        /// <summary>Adds a device of the catalogue entry under parent (null: top level); returns its id, or "" on failure.</summary>
        public string ProjectAddCatalogueNode(string invokeid, IQuaneVelProjectNode parent, IQuaneVelCatalogueNode cataloguenode)
        {
            try
            {
                var entry = (clsCatalogueNode)cataloguenode;
                var names = Project.AllNodes.Select(n => n.Tagname).ToList();
                var number = 1;
                while (names.Contains(entry.Name + "_" + number))
                {
                    number++;
                }

                var node = new clsProjectNode(m_Core, entry, Guid.NewGuid().ToString(), entry.Name + "_" + number);
                Project.Add((clsProjectNode)parent, node);
                entry.LastAdded = DateTime.Now;
                m_Core.PWBO.Log.Add($"Added {node.Tagname}");
                return node.Id;
            }
            catch (Exception ex)
            {
                m_Core.PWBO.ErrorHandler.Add(invokeid, ex);
                return "";
            }
        }

        /// <summary>Copies the node (with its sub nodes) to the clipboard.</summary>
        public void ClipboardAddProjectNode(string invokeid, IQuaneVelProjectNode node)
        {
            m_Core.PWBO.Clipboard.Add(((clsProjectNode)node).Copy());
        }

        /// <summary>Pastes a copy of the clipboard node under parent (null: top level).</summary>
        public void ProjectAddClipboardNode(string invokeid, IQuaneVelProjectNode parent, IQuaneVelProjectNode clipboardnode)
        {
            try
            {
                Project.Add((clsProjectNode)parent, ((clsProjectNode)clipboardnode).Copy());
            }
            catch (Exception ex)
            {
                m_Core.PWBO.ErrorHandler.Add(invokeid, ex);
            }
        }

        /// <summary>Replaces the node's device by one the user selects (the frame's select-device dialog).</summary>
        public IAsyncResult BeginExchangeProjectNode(string invokeid, IQuaneVelProjectNode node, AsyncCallback callback, object state)
        {
            return m_Core.Run(invokeid, callback, state, () =>
            {
                var pn = (clsProjectNode)node;
                if (pn.OnlineState != QuaneVelEnumNodeOnlineState.Offline)
                {
                    throw new Exception($"Disconnect {pn.Tagname} before exchanging it.");
                }

                var entry = (clsCatalogueNode)m_Core.Frame.ShowSelectCatalogueNodeDialog(pn.Parent);
                if (entry == null)
                {
                    return false;
                }

                if (!clsProject.Fits(pn.Parent?.Catalogue, entry) || pn.ChildList.Any(c => !clsProject.Fits(entry, c.Catalogue)))
                {
                    throw new Exception($"{entry.Name} cannot take the place of {pn.Tagname}: the protocols do not fit.");
                }

                var replacement = new clsProjectNode(m_Core, entry, Guid.NewGuid().ToString(), pn.Tagname);
                m_Core.PWPO.UnloadWindows(new[] { pn });
                Project.Replace(pn, replacement);
                if (m_Core.PWBO.SelectedProjectNode == pn)
                {
                    m_Core.PWBO.EndSetSelectedProjectNode(m_Core.PWBO.BeginSetSelectedProjectNode(invokeid, replacement, null, null));
                }

                return true;
            });
        }

        /// <summary>Opens the node's user interface (null node with print_control: prints the project).</summary>
        public void DoProjectNodeAction(string invokeid, IQuaneVelProjectNode node, QuaneVelEnumUserinterfaceType uityp, string uitypinfo)
        {
            try
            {
                IQuaneVelDescriptor source = node ?? (IQuaneVelDescriptor)Project;
                var display = QuaneVelEnumWindowDisplayTyp.Normal;
                if (node is clsProjectNode pn)
                {
                    var info = pn.EndGetUserInterfaceInfo(pn.BeginGetUserInterfaceInfo(uityp, uitypinfo, null, null))
                        ?? throw new Exception($"{pn.Tagname} has no {uityp} user interface.");
                    display = info.WindowDisplayType;
                    uityp = info.UiTyp ?? uityp;
                }

                if (display == QuaneVelEnumWindowDisplayTyp.Modal || display == QuaneVelEnumWindowDisplayTyp.ModalMaximized)
                {
                    m_Core.PWPO.BeginShowModalWindow(invokeid, source, uityp, uitypinfo, null, null, null);
                }
                else
                {
                    m_Core.PWPO.BeginShowWindow(invokeid, source, uityp, uitypinfo, null, null);
                }
            }
            catch (Exception ex)
            {
                m_Core.PWBO.ErrorHandler.Add(invokeid, ex);
            }
        }

        public IAsyncResult BeginConnectProjectNode(string invokeid, IQuaneVelProjectNode node, AsyncCallback callback, object state)
        {
            return RunOnNode(invokeid, node, callback, state, "Connect", pn => pn.Device.Connect(pn));
        }

        public IAsyncResult BeginDisconnectProjectNode(string invokeid, IQuaneVelProjectNode node, AsyncCallback callback, object state)
        {
            return RunOnNode(invokeid, node, callback, state, "Disconnect", pn => pn.Device.Disconnect(pn));
        }

        /// <summary>Load from device into the project.</summary>
        public IAsyncResult BeginUploadProjectNode(string invokeid, IQuaneVelProjectNode node, AsyncCallback callback, object state)
        {
            return RunOnNode(invokeid, node, callback, state, "Load from device", pn => pn.Device.ReadFromDevice(pn, pn.ReportProgress), true);
        }

        /// <summary>Store to device.</summary>
        public IAsyncResult BeginDownloadProjectNode(string invokeid, IQuaneVelProjectNode node, AsyncCallback callback, object state)
        {
            return RunOnNode(invokeid, node, callback, state, "Store to device", pn => pn.Device.WriteToDevice(pn, pn.ReportProgress), true);
        }

        /// <summary>Removes the node with its sub nodes and unloads their windows; connected devices are refused.</summary>
        public IAsyncResult BeginDeleteProjectNode(string invokeid, IQuaneVelProjectNode node, AsyncCallback callback, object state)
        {
            return RunOnNode(invokeid, node, callback, state, "Remove", pn =>
            {
                var nodes = new List<clsProjectNode>();
                pn.Collect(nodes);
                if (nodes.Any(n => n.OnlineState != QuaneVelEnumNodeOnlineState.Offline))
                {
                    throw new Exception($"Disconnect {pn.Tagname} before removing it.");
                }

                m_Core.PWPO.UnloadWindows(nodes);
                Project.Remove(pn);
                if (nodes.Contains(m_Core.PWBO.SelectedProjectNode as clsProjectNode))
                {
                    m_Core.PWBO.EndSetSelectedProjectNode(m_Core.PWBO.BeginSetSelectedProjectNode(invokeid, null, null, null));
                }
            });
        }

        /// <summary>
        /// Runs one of the node actions above over several nodes, one after the other, in the frame's
        /// queued-actions dialog; false when the user cancelled.
        /// </summary>
        public bool QueueProjectNodeActions(string title, IList<IQuaneVelProjectNode> nodes, Func<string, IQuaneVelProjectNode, AsyncCallback, object, IAsyncResult> beginaction)
        {
            var list = nodes.Select(n => (IQuaneVelAsyncActionProvider)new clsQueuedAction(n, beginaction)).ToList();
            return m_Core.Frame.ShowAsyncActionDialog(title, new ReadOnlyCollection<IQuaneVelAsyncActionProvider>(list));
        }

        private IAsyncResult RunOnNode(string invokeid, IQuaneVelProjectNode node, AsyncCallback callback, object state, string what, Action<clsProjectNode> action, bool worker = false)
        {
            return m_Core.Run(invokeid, callback, state, () =>
            {
                action((clsProjectNode)node);
                m_Core.PWBO.Log.Add($"{what}: {node.Tagname}");
                return true;
            }, worker);
        }

        /// <summary>One node action of a queue.</summary>
        private class clsQueuedAction : IQuaneVelAsyncActionProvider
        {
            private readonly IQuaneVelProjectNode m_Node;
            private readonly Func<string, IQuaneVelProjectNode, AsyncCallback, object, IAsyncResult> m_Begin;

            public clsQueuedAction(IQuaneVelProjectNode node, Func<string, IQuaneVelProjectNode, AsyncCallback, object, IAsyncResult> begin)
            {
                m_Node = node;
                m_Begin = begin;
                MessageText = "";
            }

            public string Caption => m_Node.Tagname;
            public string MessageText { get; private set; }
            public event EventHandler MessageTextChanged;

            public IAsyncResult BeginAction(string invokeid, AsyncCallback callback, object state)
            {
                SetMessage("Running");
                return m_Begin(invokeid, m_Node, callback, state);
            }

            public bool EndAction(IAsyncResult ar)
            {
                try
                {
                    var result = clsPWApplication.End<bool>(ar);
                    SetMessage(result ? "Done" : "Failed");
                    return result;
                }
                catch (Exception ex)
                {
                    SetMessage(ex.Message);
                    return false;
                }
            }

            /// <summary>A started node action runs to its end; the dialog then starts no further one.</summary>
            public void CancelAction()
            {
            }

            private void SetMessage(string text)
            {
                MessageText = text;
                MessageTextChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
