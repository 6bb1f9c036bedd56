// Stand-in for the maker's PWID library: one entry of the add-in list, loaded or not.
namespace PWID.Classes
{
    /// <summary>
    /// Where an add-in is (assembly and class, see modAssemby), its names, whether it is loaded at start
    /// and whether the user may unload it. Id is the add-in kernel's Id.
    /// </summary>
    public class QuaneVelAddinDescription
    {
        private bool m_LoadAtStart;

        public QuaneVelAddinDescription(string id, string name, string manufacturer, string assembly, string classname, bool loadatstart, bool isprotected)
        {
            Id = id;
            Name = name;
            Manufacturer = manufacturer;
            Assembly = assembly;
            ClassName = classname;
            m_LoadAtStart = loadatstart;
            Protected = isprotected;
        }

        public string Id { get; private set; }

        public string Name { get; private set; }

        public string Manufacturer { get; private set; }

        public string Assembly { get; private set; }

        public string ClassName { get; private set; }

        public bool Protected { get; private set; }

        /// <summary>Virtual so that the core can keep the setting when it changes.</summary>
        public virtual bool LoadAtStart
        {
            get { return m_LoadAtStart; }
            set { m_LoadAtStart = value; }
        }
    }
}
