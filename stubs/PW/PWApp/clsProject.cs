// Stand-in for the maker's PWApp application core: the project - a tree of device nodes, each made from
// a catalogue entry and run through its stand-in device driver. Project and template files are XML:
// <QuaneVelProject><Node Id Tagname Catalogue Address Channel><Value Key>text</Value>...<Node .../></Node></QuaneVelProject>
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using PWID.Classes;
using PWID.Enumerations;
using PWID.EventArgs;
using PWID.Interfaces;
using PWID.Intern.Interfaces;

namespace PWApp
{
    public class clsProject : IQuaneVelDescriptor
    {
        private readonly clsPWApplication m_Core;
        private readonly List<clsProjectNode> m_Roots = new List<clsProjectNode>();

        internal clsProject(clsPWApplication core)
        {
            m_Core = core;
        }

        public string Id => "Project";
        public string Version => typeof(clsProject).Assembly.GetName().Version.ToString();
        public QuaneVelEnumObjectTyp ObjectTyp => QuaneVelEnumObjectTyp.undefined;

        /// <summary>File name of the project; empty for a new or template-based project.</summary>
        public string Name { get; private set; } = "";

        /// <summary>True once the tree changed after the last open or save.</summary>
        internal bool Changed { get; private set; }

        /// <summary>Every node of the tree, parents before their children.</summary>
        public ReadOnlyCollection<IQuaneVelProjectNode> Collection => AllNodes.Cast<IQuaneVelProjectNode>().ToList().AsReadOnly();

        internal List<clsProjectNode> AllNodes
        {
            get
            {
                lock (m_Roots)
                {
                    var result = new List<clsProjectNode>();
                    foreach (var root in m_Roots)
                    {
                        root.Collect(result);
                    }

                    return result;
                }
            }
        }

        public event EventHandler<QuaneVelEventBaseArgs> NameChangeEvent;
        public event EventHandler<QuaneVelEventBaseArgs> CollectionChangeEvent;

        public IQuaneVelProjectNode GetProjectNode(string id)
        {
            return AllNodes.FirstOrDefault(n => n.Id == id);
        }

        internal void SetName(string name)
        {
            Name = name;
            Changed = false;
            NameChangeEvent?.Invoke(this, new QuaneVelEventBaseArgs(""));
        }

        /// <summary>Adds a node (with its sub nodes) under parent, or at top level; the protocols must fit.</summary>
        internal void Add(clsProjectNode parent, clsProjectNode node)
        {
            if (!Fits(parent?.Catalogue, node.Catalogue))
            {
                throw new Exception($"{node.Catalogue.Name} cannot be added under {parent?.Tagname ?? "the project"}: no common protocol.");
            }

            lock (m_Roots)
            {
                var siblings = parent == null ? m_Roots : parent.ChildList;
                node.Parent = parent;
                node.Channel = parent == null ? "" : node.Catalogue.RequiredProtocols.First(p => parent.Catalogue.SupportedProtocols.Any(s => s.Id == p.Id)).Id;
                node.Address = (siblings.Select(s => int.TryParse(s.Address, out int a) ? a : 0).DefaultIfEmpty(0).Max() + 1).ToString();
                siblings.Add(node);
            }

            OnChanged();
        }

        internal void Remove(clsProjectNode node)
        {
            lock (m_Roots)
            {
                (node.Parent == null ? m_Roots : node.Parent.ChildList).Remove(node);
            }

            OnChanged();
        }

        /// <summary>Puts replacement in the place of node; the replacement takes over tag name, address and sub nodes.</summary>
        internal void Replace(clsProjectNode node, clsProjectNode replacement)
        {
            lock (m_Roots)
            {
                var siblings = node.Parent == null ? m_Roots : node.Parent.ChildList;
                replacement.Parent = node.Parent;
                replacement.Tagname = node.Tagname;
                replacement.Address = node.Address;
                replacement.Channel = node.Channel;
                foreach (var child in node.ChildList)
                {
                    child.Parent = replacement;
                    replacement.ChildList.Add(child);
                }

                siblings[siblings.IndexOf(node)] = replacement;
            }

            OnChanged();
        }

        /// <summary>A catalogue entry fits under parent when it requires a protocol parent supports; at top level when it requires none.</summary>
        internal static bool Fits(IQuaneVelCatalogueNode parententry, IQuaneVelCatalogueNode entry)
        {
            return parententry == null
                ? entry.RequiredProtocols.Count == 0
                : entry.RequiredProtocols.Any(p => parententry.SupportedProtocols.Any(s => s.Id == p.Id));
        }

        internal void OnChanged(bool changed = true)
        {
            Changed |= changed;
            CollectionChangeEvent?.Invoke(this, new QuaneVelEventBaseArgs(""));
        }

        internal void Clear()
        {
            lock (m_Roots)
            {
                m_Roots.Clear();
            }

            Changed = false;
            OnChanged(false);
        }

        internal void Save(string filename)
        {
            lock (m_Roots)
            {
                new XDocument(new XElement("QuaneVelProject", m_Roots.Select(r => r.ToXml()))).Save(filename);
            }

            Changed = false;
        }

        /// <summary>Reads a project or template file into the (empty) project, reporting each node read.</summary>
        internal void Load(string filename, Action<float, string> progress)
        {
            var doc = XDocument.Load(filename);
            var total = doc.Root.Descendants("Node").Count();
            var done = 0;
            Action<string> read = tagname => progress(100f * ++done / total, tagname);
            foreach (var element in doc.Root.Elements("Node"))
            {
                AddFromXml(null, element, read);
            }

            Changed = false;
            OnChanged(false);
        }

        private void AddFromXml(clsProjectNode parent, XElement element, Action<string> read)
        {
            var entry = m_Core.PWBO.Catalogue.Find((string)element.Attribute("Catalogue"));
            var node = new clsProjectNode(m_Core, entry, (string)element.Attribute("Id"), (string)element.Attribute("Tagname"));
            foreach (var value in element.Elements("Value"))
            {
                node.Values[(string)value.Attribute("Key")] = value.Value;
            }

            lock (m_Roots)
            {
                node.Parent = parent;
                node.Address = (string)element.Attribute("Address");
                node.Channel = (string)element.Attribute("Channel");
                (parent == null ? m_Roots : parent.ChildList).Add(node);
            }

            read(node.Tagname);
            foreach (var child in element.Elements("Node"))
            {
                AddFromXml(node, child, read);
            }
        }
    }

    /// <summary>A device in the project tree. Its values are what the device user interface shows and edits.</summary>
    public class clsProjectNode : IQuaneVelProjectNode, IQuaneVelProjectNodeInt, IQuaneVelControlInformation
    {
        private readonly clsPWApplication m_Core;
        private QuaneVelEnumNodeOnlineState m_OnlineState;

        internal clsProjectNode(clsPWApplication core, clsCatalogueNode entry, string id, string tagname)
        {
            m_Core = core;
            Catalogue = entry;
            Id = id;
            Tagname = tagname;
        }

        public string Id { get; }
        public string Version => Catalogue.Version;

        /// <summary>A device in the project (the frame gives windows of such sources the node's header).</summary>
        public QuaneVelEnumObjectTyp ObjectTyp => QuaneVelEnumObjectTyp.project;
        public string Tagname { get; internal set; }
        public string Address { get; internal set; }
        public string Channel { get; internal set; }
        public QuaneVelEnumProjectNodeTyp NodeTyp => Catalogue.NodeTyp;
        public IQuaneVelCatalogueNode CatalogueObject => Catalogue;
        public IQuaneVelDeviceInt DeviceObject => Catalogue.Device;
        public ReadOnlyCollection<IQuaneVelProjectNode> Children => ChildList.Cast<IQuaneVelProjectNode>().ToList().AsReadOnly();

        /// <summary>The node's parameter values (key, text), kept in the project file; lock it to read it.</summary>
        public Dictionary<string, string> Values { get; } = new Dictionary<string, string>();

        internal clsCatalogueNode Catalogue { get; }
        internal clsDeviceDriver Device => Catalogue.Device;
        internal clsProjectNode Parent { get; set; }
        internal List<clsProjectNode> ChildList { get; } = new List<clsProjectNode>();

        public QuaneVelEnumNodeOnlineState OnlineState
        {
            get => m_OnlineState;
            internal set
            {
                m_OnlineState = value;
                m_Core.PWBO.Project.OnChanged(false);
            }
        }

        /// <summary>Tells the project the user changed a value (for the save question).</summary>
        public void SetValue(string key, string value)
        {
            lock (Values)
            {
                Values[key] = value;
            }

            m_Core.PWBO.Project.OnChanged();
        }

        /// <summary>
        /// Reports a device transfer's progress to the frame as the node's device (a device descriptor
        /// with the node's id), which shows it in the node's row of the tree; below 0 the progress ended.
        /// </summary>
        internal void ReportProgress(float progress, string text)
        {
            m_Core.Frame.SetNonModalProgress(new clsDevice(this), progress, text);
        }

        public IAsyncResult BeginSetTagname(string invokeid, string tagname, AsyncCallback callback, object state)
        {
            return m_Core.Run(invokeid, callback, state, () =>
            {
                Tagname = tagname;
                m_Core.PWBO.Project.OnChanged();
                return true;
            });
        }

        /// <summary>The device user interface: the control the catalogue entry names for uityp, loaded from its driver's assembly.</summary>
        public IAsyncResult BeginGetWindowControl(QuaneVelEnumUserinterfaceType uityp, string uitypinfo, AsyncCallback callback, object state)
        {
            return m_Core.Run("", callback, state, () => Catalogue.CreateControl(uityp, this));
        }

        public IQuaneVelControl EndGetWindowControl(IAsyncResult ar)
        {
            return clsPWApplication.End<IQuaneVelControl>(ar);
        }

        public IAsyncResult BeginGetUserInterfaceInfo(QuaneVelEnumUserinterfaceType uityp, string uitypinfo, AsyncCallback callback, object state)
        {
            return Catalogue.BeginGetUserInterfaceInfo(uityp, uitypinfo, callback, state);
        }

        public QuaneVelUserInterfaceInformation EndGetUserInterfaceInfo(IAsyncResult ar)
        {
            return clsPWApplication.End<QuaneVelUserInterfaceInformation>(ar);
        }

        /// <summary>A detached copy with new ids (and copies of the sub nodes), for the clipboard and paste.</summary>
        internal clsProjectNode Copy()
        {
            var copy = new clsProjectNode(m_Core, Catalogue, Guid.NewGuid().ToString(), Tagname);
            lock (Values)
            {
                foreach (var kv in Values)
                {
                    copy.Values[kv.Key] = kv.Value;
                }
            }

            foreach (var child in ChildList)
            {
                var childcopy = child.Copy();
                childcopy.Parent = copy;
                childcopy.Address = child.Address;
                childcopy.Channel = child.Channel;
                copy.ChildList.Add(childcopy);
            }

            return copy;
        }

        internal void Collect(List<clsProjectNode> list)
        {
            list.Add(this);
            foreach (var child in ChildList)
            {
                child.Collect(list);
            }
        }

        /// <summary>The device behind a node, as the frame's progress expects it.</summary>
        private class clsDevice : IQuaneVelDescriptor
        {
            public clsDevice(clsProjectNode node)
            {
                Id = node.Id;
                Version = node.Version;
            }

            public string Id { get; }
            public string Version { get; }
            public QuaneVelEnumObjectTyp ObjectTyp => QuaneVelEnumObjectTyp.PwDeviceinfo;
        }

        internal XElement ToXml()
        {
            return new XElement("Node",
                new XAttribute("Id", Id), new XAttribute("Tagname", Tagname), new XAttribute("Catalogue", Catalogue.Id),
                new XAttribute("Address", Address ?? ""), new XAttribute("Channel", Channel ?? ""),
                Values.ToList().Select(kv => new XElement("Value", new XAttribute("Key", kv.Key), kv.Value)),
                ChildList.Select(c => c.ToXml()));
        }
    }
}
