// Stand-in for the maker's PWID library: one entry of a device or add-in menu.
using PWID.Enumerations;

namespace PWID.Classes
{
    /// <summary>
    /// Menu entry; a caption "-" is a separator. Parent links an entry to its sub menu, and UiTyp with
    /// UiTypInfo names the user interface or function the entry starts.
    /// </summary>
    public class QuaneVelMenuItem
    {
        public QuaneVelMenuItem(string id, string caption, QuaneVelMenuItem parent, QuaneVelEnumUserinterfaceType uityp, string uitypinfo)
        {
            Id = id;
            Caption = caption;
            Parent = parent;
            UiTyp = uityp;
            UiTypInfo = uitypinfo;
            Enabled = true;
        }

        public string Id { get; private set; }

        public string Caption { get; private set; }

        public QuaneVelMenuItem Parent { get; private set; }

        public QuaneVelEnumUserinterfaceType UiTyp { get; private set; }

        public string UiTypInfo { get; private set; }

        public bool Enabled { get; set; }

        public bool Checked { get; set; }
    }
}
