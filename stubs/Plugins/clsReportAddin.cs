// Stand-in add-in (the maker's add-ins are not to be had): a project report. It offers entries in the
// project, device, settings, diagnosis, start-page, catalogue administration and other menus, a report
// view (ctrlReport), an options dialog (ctrlReportOptions), starts the core's cyclic diagnosis and can end the program.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PWApp;
using PWID.Classes;
using PWID.Enumerations;
using PWID.Interfaces;
using PWUtil5;

namespace QuaneVelPlugins
{
    public class clsReportAddin : IQuaneVelAddinKernel, IQuaneVelUIKernel, IQuaneVelControlInformation
    {
        private const string CDIAGNOSIS = "DIAGNOSIS";
        private const string CSHOWALL = "SHOWALL";
        private const string CEXIT = "EXIT";

        private static clsPWApplication Core => clsPWApplication.Current;

        public string Id => GetType().FullName;
        public string Version => GetType().Assembly.GetName().Version.ToString();
        public QuaneVelEnumObjectTyp ObjectTyp => QuaneVelEnumObjectTyp.UserInterface;

        public IAsyncResult BeginGetMenu(QuaneVelEnumMenuTyp menutyp, IQuaneVelProjectNode node, AsyncCallback callback, object state)
        {
            var items = new List<QuaneVelMenuItem>();
            switch (menutyp)
            {
                case QuaneVelEnumMenuTyp.EditDeviceAddin:
                    if (node != null)
                    {
                        items.Add(Item("Device report", QuaneVelEnumUserinterfaceType.Default, node.Id));
                    }

                    break;
                case QuaneVelEnumMenuTyp.appsmenusettings:
                    items.Add(Item("Project report options", QuaneVelEnumUserinterfaceType.Options, ""));
                    break;
                case QuaneVelEnumMenuTyp.diagnosis:
                    items.Add(Item("Start cyclic read", QuaneVelEnumUserinterfaceType.Default, CDIAGNOSIS, !Core.PWBO.Diagnosis.Active));
                    break;
                case QuaneVelEnumMenuTyp.CatalogueAdmin:
                    items.Add(Item("Show all catalogue entries", QuaneVelEnumUserinterfaceType.Default, CSHOWALL));
                    break;
                case QuaneVelEnumMenuTyp.PACT_Menu_Other:
                    items.Add(Item("Close the program", QuaneVelEnumUserinterfaceType.Default, CEXIT));
                    break;
                case QuaneVelEnumMenuTyp.Project:
                case QuaneVelEnumMenuTyp.Epa:
                case QuaneVelEnumMenuTyp.mainmenuaddins:
                case QuaneVelEnumMenuTyp.appsmenuprojectopen:
                    items.Add(Item("Project report", QuaneVelEnumUserinterfaceType.Default, ""));
                    break;
            }

            return clsPluginHelper.Completed(items.AsReadOnly(), callback, state);
        }

        public ReadOnlyCollection<QuaneVelMenuItem> EndGetMenu(IAsyncResult asyncResult)
        {
            return ((AsyncResult<ReadOnlyCollection<QuaneVelMenuItem>>)asyncResult).EndInvoke();
        }

        /// <summary>Runs a menu entry: ends the program, starts the diagnosis, shows every catalogue entry, or shows a user interface.</summary>
        public IAsyncResult BeginStartApplication(QuaneVelEnumUserinterfaceType uityp, string uitypinfo, AsyncCallback callback, object state)
        {
            var invokeid = clsGuid.GetGuid(false);
            if (uitypinfo == CDIAGNOSIS)
            {
                return Core.PWBO.Diagnosis.BeginStartDiagnosisUpdate(invokeid, callback, state);
            }

            if (uitypinfo == CEXIT)
            {
                return clsPluginHelper.Completed(Core.Exit(), callback, state);
            }

            if (uitypinfo == CSHOWALL)
            {
                foreach (var entry in Core.PWBO.Catalogue.Collection.Where(e => !e.Visible))
                {
                    entry.EndSetVisible(entry.BeginSetVisible(invokeid, true, null, null));
                }

                return Core.PWBOAction.BeginScanDeviceCatalogue(invokeid);
            }

            if (uityp == QuaneVelEnumUserinterfaceType.Options || uityp == QuaneVelEnumUserinterfaceType.About)
            {
                return Core.PWPO.BeginShowModalWindow(invokeid, this, uityp, uitypinfo, null, callback, state);
            }

            return Core.PWPO.BeginShowWindow(invokeid, this, uityp, uitypinfo, callback, state);
        }

        public IAsyncResult BeginGetUserInterfaceInfo(QuaneVelEnumUserinterfaceType uityp, string uitypinfo, AsyncCallback callback, object state)
        {
            QuaneVelUserInterfaceInformation info = null;
            switch (uityp)
            {
                case QuaneVelEnumUserinterfaceType.Default:
                case QuaneVelEnumUserinterfaceType.Edit:
                    info = new QuaneVelUserInterfaceInformation(QuaneVelEnumWindowDisplayTyp.Normal, uityp, uitypinfo) { ProgId = "QuaneVelPlugins|QuaneVelPlugins.ctrlReport" };
                    break;
                case QuaneVelEnumUserinterfaceType.Options:
                    info = new QuaneVelUserInterfaceInformation(QuaneVelEnumWindowDisplayTyp.Modal, uityp, uitypinfo) { ProgId = "QuaneVelPlugins|QuaneVelPlugins.ctrlReportOptions" };
                    break;
                case QuaneVelEnumUserinterfaceType.About:
                    info = new QuaneVelUserInterfaceInformation(QuaneVelEnumWindowDisplayTyp.Modal, uityp, uitypinfo) { ProgId = "" };
                    break;
            }

            return clsPluginHelper.Completed(info, callback, state);
        }

        public QuaneVelUserInterfaceInformation EndGetUserInterfaceInfo(IAsyncResult asyncResult)
        {
            return ((AsyncResult<QuaneVelUserInterfaceInformation>)asyncResult).EndInvoke();
        }

        private QuaneVelMenuItem Item(string caption, QuaneVelEnumUserinterfaceType uityp, string uitypinfo, bool enabled = true)
        {
            return new QuaneVelMenuItem(Id + "." + caption, caption, null, uityp, uitypinfo) { Enabled = enabled };
        }
    }
}
