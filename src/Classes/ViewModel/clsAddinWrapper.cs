using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PWID.Classes;
using PWID.Enumerations;
using PWID.Interfaces;
using PWUtil5;
using QuaneVel.Classes.Helper;

namespace QuaneVel.Classes.ViewModel
{
    /// <summary>
    /// Frame side of one loaded add-in: its menus, its menu clicks and its modal user interfaces.
    /// </summary>
    public class clsAddinWrapper
    {
        public clsAddinWrapper(IQuaneVelAddinKernel addin)
        {
            Addin = addin;
        }

        public IQuaneVelAddinKernel Addin { get; private set; }

        /// <summary>
        /// One description per add-in of the core's add-in list, keyed by add-in id.
        /// </summary>
        public static Dictionary<string, clsAddinDesc> FactoryGetAddinDescriptions()
        {
            Dictionary<string, clsAddinDesc> ret = new Dictionary<string, clsAddinDesc>();
            foreach (QuaneVelAddinDescription desc in ((QuaneVelNetWPF.App)System.Windows.Application.Current).PWApp.PWPO.AddinDescriptionCollection)
            {
                ret[desc.Id] = new clsAddinDesc(desc);
            }
            return ret;
        }

        /// <summary>
        /// The add-in's entries for the menu type (and node, null outside the device menu); null when
        /// the add-in offers none or fails, so one faulty add-in does not break the menus.
        /// </summary>
        public ReadOnlyCollection<QuaneVelMenuItem> GetMenuList(QuaneVelEnumMenuTyp typ, IQuaneVelProjectNode node)
        {
            ReadOnlyCollection<QuaneVelMenuItem> ret = null;
            try
            {
                IAsyncResult ar = Addin.BeginGetMenu(typ, node, null, null);
                if (ar != null)
                {
                    ret = Addin.EndGetMenu(ar);
                }
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
            return ret;
        }

        /// <summary>
        /// Starts the function of the clicked entry in the add-in; the call does not wait for it.
        /// </summary>
        public void Menu_Click(QuaneVelMenuItem item)
        {
            Addin.BeginStartApplication(item.UiTyp, item.UiTypInfo, null, null);
        }

        public void ShowModalUI(QuaneVelEnumUserinterfaceType uityp, string uitypinfo)
        {
            AsyncActionHelper.ShowModalWindow(((QuaneVelNetWPF.App)System.Windows.Application.Current).PWApp.PWPO, Addin, uityp, uitypinfo);
        }

        /// <summary>
        /// True when the add-in describes the user interface; one without a control of its own (an
        /// About without prog id) is shown by the frame.
        /// </summary>
        public bool UserInterfaceSupported(QuaneVelEnumUserinterfaceType uityp, string uitypinfo)
        {
            return clsQuaneVelHelpers.GetControlInformation(Addin, uityp, uitypinfo) != null;
        }
    }
}
