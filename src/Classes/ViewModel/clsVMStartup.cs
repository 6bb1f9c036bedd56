/*
 * Loads version data from the application path once and exposes its companymainscreen entry as the
 * bindable SupportedBy text.
 */
using System.Drawing.Imaging;

namespace QuaneVel.Classes.ViewModel
{
    public class clsVMStartup : clsVMBaseUI
    {
        public clsVMStartup()
        {
            modVersion.QuaneVelVersion pwversion = new modVersion.QuaneVelVersion();
            modVersion.LoadVersion(ref pwversion, PWUtil5.GlobalConsts.GetApplicationPath());

            SupportedBy = pwversion.companymainscreen;
        }

        public string SupportedBy { get; private set; }
    }
}
