// Stand-in for the maker's PWApp application core: the device catalogue, read from the catalogue data file
// Catalogue.xml beside the application (shipped with the stand-in drivers in stubs/Plugins):
// <Catalogue><Driver Id Name Vendor Group Version SpecVersion DeviceTypeVersion Type(Node|Module) Driver("assembly|namespace.class")
//   Required Supported (protocol ids, comma separated) UseCases(comma separated QuaneVelEnumDeviceUseCase names)>
//   <Ui Type(QuaneVelEnumUserinterfaceType) Display(QuaneVelEnumWindowDisplayTyp) ProgId("assembly|namespace.class")/>
// </Driver></Catalogue>. The visibility of each entry is kept in the settings.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PWID.Classes;
using PWID.Enumerations;
using PWID.Interfaces;
using PWID.Intern.Interfaces;
using PWID;
using PWUtil5;

namespace PWApp
{
    public class clsCatalogue
    {
        private readonly clsPWApplication m_Core;
        private List<clsCatalogueNode> m_List = new List<clsCatalogueNode>();

        internal clsCatalogue(clsPWApplication core)
        {
            m_Core = core;
        }

        public ReadOnlyCollection<IQuaneVelCatalogueNode> Collection => m_List.Cast<IQuaneVelCatalogueNode>().ToList().AsReadOnly();

        /// <summary>One device object per driver the catalogue names.</summary>
        internal ReadOnlyCollection<IQuaneVelDeviceInt> DeviceObjects => m_List.Select(e => e.Device).Distinct().Cast<IQuaneVelDeviceInt>().ToList().AsReadOnly();

        internal clsCatalogueNode Find(string id)
        {
            return m_List.FirstOrDefault(e => e.Id == id) ?? throw new Exception($"Catalogue entry {id} not found.");
        }

        /// <summary>(Re)reads the catalogue data file; drivers already loaded are reused.</summary>
        internal void Load()
        {
            var file = Path.Combine(m_Core.PWPO.SystemInformation.Path, "Catalogue.xml");
            var drivers = m_List.Select(e => e.Device).Distinct().ToDictionary(d => d.ProgId);
            var list = new List<clsCatalogueNode>();
            foreach (var element in XDocument.Load(file).Root.Elements("Driver"))
            {
                var progid = (string)element.Attribute("Driver");
                if (!drivers.TryGetValue(progid, out clsDeviceDriver driver))
                {
                    driver = (clsDeviceDriver)clsCatalogueNode.LoadProgId(progid, "IQuaneVelDeviceInt", "Driver", null);
                    driver.Initialize(m_Core, progid);
                    drivers[progid] = driver;
                }

                list.Add(new clsCatalogueNode(m_Core, element, driver));
            }

            m_List = list;
        }
    }

    public class clsCatalogueNode : IQuaneVelCatalogueNode2, IQuaneVelControlInformation
    {
        private readonly clsPWApplication m_Core;
        private readonly XElement m_Element;

        internal clsCatalogueNode(clsPWApplication core, XElement element, clsDeviceDriver driver)
        {
            m_Core = core;
            m_Element = element;
            Device = driver;
        }

        public string Id => Attr("Id");
        public string Version => Attr("Version");
        public QuaneVelEnumObjectTyp ObjectTyp => QuaneVelEnumObjectTyp.PwDeviceinfo;
        public string Name => Attr("Name");
        public string Vendor => Attr("Vendor");
        public string Group => Attr("Group");
        public string SpecVersion => Attr("SpecVersion");
        public string DeviceTypeVersion => Attr("DeviceTypeVersion");
        public Icon Icon => SystemIcons.Application;
        public ReadOnlyCollection<QuaneVelProtocol> RequiredProtocols => Protocols("Required");
        public ReadOnlyCollection<QuaneVelProtocol> SupportedProtocols => Protocols("Supported");
        public QuaneVelEnumProjectNodeTyp NodeTyp => (QuaneVelEnumProjectNodeTyp)Enum.Parse(typeof(QuaneVelEnumProjectNodeTyp), Attr("Type"));

        public bool Visible => clsRegistry.GetRegValueString(m_Core.PWPO.SystemInformation.KeySettings, "Catalogue", "", Id, "1") == "1";

        /// <summary>When a device of this entry was last added to a project (kept in the settings).</summary>
        public DateTime? LastAdded
        {
            get
            {
                var text = clsRegistry.GetRegValueString(m_Core.PWPO.SystemInformation.KeySettings, "CatalogueLastAdded", "", Id, "");
                return DateTime.TryParse(text, null, System.Globalization.DateTimeStyles.RoundtripKind, out DateTime time) ? time : (DateTime?)null;
            }
            internal set => clsRegistry.SetRegValue(m_Core.PWPO.SystemInformation.KeySettings, "CatalogueLastAdded", "", Id, value?.ToString("o") ?? "");
        }

        internal clsDeviceDriver Device { get; }

        public IAsyncResult BeginSetVisible(string invokeid, bool visible, AsyncCallback callback, object state)
        {
            return m_Core.Run(invokeid, callback, state, () =>
            {
                clsRegistry.SetRegValue(m_Core.PWPO.SystemInformation.KeySettings, "Catalogue", "", Id, visible ? "1" : "0");
                return true;
            });
        }

        public bool EndSetVisible(IAsyncResult ar)
        {
            return clsPWApplication.End<bool>(ar);
        }

        public bool UseCaseSupported(QuaneVelEnumDeviceUseCase usecase)
        {
            return Attr("UseCases").Split(',').Select(s => s.Trim()).Contains(usecase.ToString());
        }

        /// <summary>Display type and control of a user interface, from the entry's Ui elements; null when it has none.</summary>
        public IAsyncResult BeginGetUserInterfaceInfo(QuaneVelEnumUserinterfaceType uityp, string uitypinfo, AsyncCallback callback, object state)
        {
            return m_Core.Run("", callback, state, () =>
            {
                var ui = FindUi(uityp);
                return ui == null ? null : new QuaneVelUserInterfaceInformation(
                    (QuaneVelEnumWindowDisplayTyp)Enum.Parse(typeof(QuaneVelEnumWindowDisplayTyp), (string)ui.Attribute("Display")),
                    (QuaneVelEnumUserinterfaceType)Enum.Parse(typeof(QuaneVelEnumUserinterfaceType), (string)ui.Attribute("Type")), uitypinfo) { ProgId = (string)ui.Attribute("ProgId") };
            });
        }

        public QuaneVelUserInterfaceInformation EndGetUserInterfaceInfo(IAsyncResult ar)
        {
            return clsPWApplication.End<QuaneVelUserInterfaceInformation>(ar);
        }

        internal IQuaneVelControl CreateControl(QuaneVelEnumUserinterfaceType uityp, IQuaneVelDescriptor source)
        {
            var ui = FindUi(uityp) ?? throw new Exception($"{Name} has no {uityp} user interface.");
            return (IQuaneVelControl)LoadProgId((string)ui.Attribute("ProgId"), "IQuaneVelControl", "Window", source);
        }

        internal IEnumerable<QuaneVelMenuItem> GetMenu(QuaneVelEnumMenuTyp typ)
        {
            return m_Element.Elements("Ui").Where(u => (string)u.Attribute("Menu") == typ.ToString()).Select(u => new QuaneVelMenuItem(
                Id + "." + (string)u.Attribute("Type"), (string)u.Attribute("Caption"), null,
                (QuaneVelEnumUserinterfaceType)Enum.Parse(typeof(QuaneVelEnumUserinterfaceType), (string)u.Attribute("Type")), (string)u.Attribute("Info") ?? ""));
        }

        /// <summary>Creates the object a prog id "assembly|namespace.class" names.</summary>
        internal static object LoadProgId(string progid, string interfacename, string kind, IQuaneVelDescriptor source)
        {
            var parts = progid.Split('|');
            var dot = parts[1].IndexOf('.');
            return modAssemby.LoadObject(parts[0], parts[1].Substring(dot + 1), parts[1].Substring(0, dot), interfacename, kind, source);
        }

        private XElement FindUi(QuaneVelEnumUserinterfaceType uityp)
        {
            if (uityp == QuaneVelEnumUserinterfaceType.Default)
            {
                return m_Element.Elements("Ui").FirstOrDefault();
            }

            return m_Element.Elements("Ui").FirstOrDefault(u => (string)u.Attribute("Type") == uityp.ToString());
        }

        private string Attr(string name)
        {
            return (string)m_Element.Attribute(name) ?? "";
        }

        private ReadOnlyCollection<QuaneVelProtocol> Protocols(string name)
        {
            return Attr(name).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(p => new QuaneVelProtocol(p.Trim(), p.Trim())).ToList().AsReadOnly();
        }
    }
}
