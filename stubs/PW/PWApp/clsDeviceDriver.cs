// Stand-in for the maker's device driver base (the core's side of a device driver): menus, connection
// state and a simulated device memory per project node. The stand-in drivers in stubs/Plugins derive from it.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using PWID.Classes;
using PWID.Enumerations;
using PWID.Interfaces;
using PWID.Intern.Interfaces;

namespace PWApp
{
    public abstract class clsDeviceDriver : IQuaneVelDeviceInt
    {
        /// <summary>What each device holds, by project node id (the device "memory").</summary>
        private readonly Dictionary<string, Dictionary<string, string>> m_Devices = new Dictionary<string, Dictionary<string, string>>();

        protected clsPWApplication Core { get; private set; }
        internal string ProgId { get; private set; }

        internal void Initialize(clsPWApplication core, string progid)
        {
            Core = core;
            ProgId = progid;
        }

        /// <summary>
        /// Device functions of a node: the user interfaces its catalogue entry lists for the menu type
        /// (Ui elements with Menu and Caption); without a node the driver's own functions.
        /// </summary>
        public IAsyncResult BeginGetMenu(QuaneVelEnumMenuTyp typ, IQuaneVelProjectNode node, AsyncCallback callback, object state)
        {
            return Core.Run("", callback, state, () =>
            {
                var items = node is clsProjectNode pn ? pn.Catalogue.GetMenu(typ) : GetDriverMenu(typ);
                return items.ToList().AsReadOnly();
            });
        }

        public ReadOnlyCollection<QuaneVelMenuItem> EndGetMenu(IAsyncResult ar)
        {
            return clsPWApplication.End<ReadOnlyCollection<QuaneVelMenuItem>>(ar);
        }

        public IAsyncResult BeginStartApplication(QuaneVelEnumUserinterfaceType uityp, string uitypinfo, AsyncCallback callback, object state)
        {
            return Core.Run("", callback, state, () => StartApplication(uityp, uitypinfo));
        }

        /// <summary>Functions of the driver itself (e.g. for the catalogue administration).</summary>
        protected abstract IEnumerable<QuaneVelMenuItem> GetDriverMenu(QuaneVelEnumMenuTyp typ);

        protected abstract bool StartApplication(QuaneVelEnumUserinterfaceType uityp, string uitypinfo);

        /// <summary>What a device holds before anything was stored to it.</summary>
        protected abstract Dictionary<string, string> GetFactoryValues(clsProjectNode node);

        /// <summary>Reads the device: by default what it holds; drivers add live values.</summary>
        protected virtual Dictionary<string, string> ReadDevice(clsProjectNode node, Dictionary<string, string> memory)
        {
            return new Dictionary<string, string>(memory);
        }

        /// <summary>Forgets every device memory (all devices back to their factory values).</summary>
        protected int ResetDevices()
        {
            lock (m_Devices)
            {
                var count = m_Devices.Count;
                m_Devices.Clear();
                return count;
            }
        }

        internal void Connect(clsProjectNode node)
        {
            if (node.Parent != null && node.Parent.OnlineState != QuaneVelEnumNodeOnlineState.OnlineConnect)
            {
                throw new Exception($"{node.Tagname}: connect {node.Parent.Tagname} first.");
            }

            node.OnlineState = QuaneVelEnumNodeOnlineState.OnlineConnect;
        }

        internal void Disconnect(clsProjectNode node)
        {
            if (node.ChildList.Any(c => c.OnlineState != QuaneVelEnumNodeOnlineState.Offline))
            {
                throw new Exception($"{node.Tagname}: disconnect its sub devices first.");
            }

            node.OnlineState = QuaneVelEnumNodeOnlineState.Offline;
        }

        /// <summary>Load from device: the device's values replace the node's.</summary>
        internal void ReadFromDevice(clsProjectNode node, Action<float, string> progress)
        {
            var values = ReadDevice(node, Transfer(node, progress, "Reading"));
            foreach (var kv in values)
            {
                node.SetValue(kv.Key, kv.Value);
            }
        }

        /// <summary>Store to device: the node's values go into the device.</summary>
        internal void WriteToDevice(clsProjectNode node, Action<float, string> progress)
        {
            var memory = Transfer(node, progress, "Writing");
            lock (m_Devices)
            {
                foreach (var kv in node.Values)
                {
                    memory[kv.Key] = kv.Value;
                }
            }
        }

        /// <summary>A connected device's memory, after a transfer that reports its progress step by step.</summary>
        private Dictionary<string, string> Transfer(clsProjectNode node, Action<float, string> progress, string text)
        {
            if (node.OnlineState != QuaneVelEnumNodeOnlineState.OnlineConnect)
            {
                throw new Exception($"{node.Tagname} is not connected.");
            }

            for (int step = 20; step <= 100; step += 20)
            {
                progress(step / 100f, $"{text} {node.Tagname}");
                Thread.Sleep(100);
            }

            progress(-1, "");
            lock (m_Devices)
            {
                if (!m_Devices.TryGetValue(node.Id, out Dictionary<string, string> memory))
                {
                    memory = GetFactoryValues(node);
                    m_Devices[node.Id] = memory;
                }

                return memory;
            }
        }
    }
}
