// Stand-in for the maker's PWID library: what a descriptor tells about one of its user interfaces.
using PWID.Enumerations;

namespace PWID.Classes
{
    /// <summary>
    /// Display type of the user interface, and for a forwarding entry (e.g. FDT_VALUE) the user
    /// interface type and info it stands for (UiTyp null when it forwards nowhere). ProgId names the
    /// hosted control, "[Assembly|][Namespace.]Class" (see modAssemby), "" when the interface is no hosted control.
    /// </summary>
    public class QuaneVelUserInterfaceInformation
    {
        public QuaneVelUserInterfaceInformation(QuaneVelEnumWindowDisplayTyp windowdisplaytype, QuaneVelEnumUserinterfaceType? uityp, string uitypinfo)
        {
            WindowDisplayType = windowdisplaytype;
            UiTyp = uityp;
            UiTypInfo = uitypinfo;
        }

        public QuaneVelEnumWindowDisplayTyp WindowDisplayType { get; private set; }

        public QuaneVelEnumUserinterfaceType? UiTyp { get; private set; }

        public string UiTypInfo { get; private set; }

        public string ProgId { get; set; }
    }
}
