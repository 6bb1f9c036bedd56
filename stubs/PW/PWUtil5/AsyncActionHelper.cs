// Stand-in for the maker's PWUtil5 library: runs a core Begin/End pair as one blocking call.
using PWID.Enumerations;
using PWID.Interfaces;

namespace PWUtil5
{
    public static class AsyncActionHelper
    {
        /// <summary>
        /// Shows the user interface of src as a modal window through the core and returns once it
        /// is closed; true when the core reports success.
        /// </summary>
        public static bool ShowModalWindow(clsPWPO kernel, IQuaneVelDescriptor src, QuaneVelEnumUserinterfaceType uitype, string uitypeinfo, IQuaneVelControl pwctrl = null)
        {
            return kernel.EndShowModalWindow(kernel.BeginShowModalWindow(clsGuid.GetGuid(false), src, uitype, uitypeinfo, pwctrl, null, null));
        }
    }
}
