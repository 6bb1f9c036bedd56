/*
 * Gathers the texts, vendor icon and folder paths an about view binds to. All of them are computed
 * once in the constructor from version data, assembly constants, an icon INI file and the
 * registry. The only behaviour after construction is the command that opens the licence
 * information.
 */
using DevExpress.Xpf.Grid;
using Microsoft.Win32;
using QuaneVel.Interfaces;
using PWUtil.WPF.Classes.General;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using QuaneVel.Classes.ViewModel;
using QuaneVelNetWPF;
using System.Reflection;
using System.Security;
using System.Security.Policy;
using System.Windows;
using System.Windows.Threading;
using PWUtil5;
using PWUtil.WPF.Classes;

namespace QuaneVel.Classes.ViewModel
{
    public class clsVMAbout : clsVMBaseUI
    {
        public clsVMAbout()
        {
            modVersion.QuaneVelVersion pwversion = new modVersion.QuaneVelVersion();

            CommandLicenceInfo = new clsCommand(CommandLicenceInfo_Action);

            modVersion.LoadVersion(ref pwversion, "");

			string mainver = QuaneVelNetWPF.AssemblyConstants.AssemblyVersion;
			string[] vern = QuaneVelNetWPF.AssemblyConstants.AssemblyVersion.Split(new char[] { '.' });
			if (vern.Length >= 2)
			{
				mainver = vern[0] + "." + vern[1];
			}
            Title = "QuaneVel " + mainver + " " + pwversion.version + " " + pwversion.typ + " " + pwversion.patch;
			// Unlike the shortened title, this shows the full assembly version plus the .NET
			// runtime version.
			Version = "Version " + QuaneVelNetWPF.AssemblyConstants.AssemblyVersion + " .NET " + System.Environment.Version.ToString();
            CompanyName = pwversion.company;
            CompanyContact = pwversion.contact;

            string iconsini = PWApp.PWPO.SystemInformation.Path + "\\ICONS\\ICONS.INI";
            // ICONS.INI maps the company name in section VENDORICONS to an icon file name relative
            // to the ICONS folder; an empty result leaves CompanyIcon null.
            string vendoricon = clsInifile.GetSettingIni(iconsini, "VENDORICONS", pwversion.company, "");
            Icon companyicon = null;
            if (!string.IsNullOrEmpty(vendoricon))
            {
                vendoricon = Path.Combine(PWApp.PWPO.SystemInformation.Path, "ICONS", vendoricon);
                if (File.Exists(vendoricon))
                {
                    // Extraction failures are swallowed, so a bad icon file only leaves
                    // CompanyIcon null.
                    try
                    {
                        companyicon = Icon.ExtractAssociatedIcon(vendoricon);
                    }
                    catch { }
                }
            }
            if (companyicon != null)
            {
                CompanyIcon = Imaging.CreateBitmapSourceFromHIcon(companyicon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                // Frozen so the bitmap is read-only and usable from other threads; the GDI icon is
                // no longer needed after conversion and is disposed.
                CompanyIcon.Freeze();
                companyicon.Dispose();
            }
            ApplicationDirectory = System.Windows.Forms.Application.StartupPath;
			// Read from the PATH value under the machine registry path of the system information,
			// with the startup path also handed to the call.
			ToolsDirectory = clsRegistry.GetRegValue(Registry.LocalMachine, PWApp.PWPO.SystemInformation.LocalMachineRegistryPath, "", "PATH", System.Windows.Forms.Application.StartupPath).ToString();
			XMLSchemaDirectory = PWApp.PWPO.SystemInformation.XMLSchemaPath;
        }
        public string ApplicationDirectory { get; private set; }

        public string CompanyContact { get; private set; }

        public BitmapSource CompanyIcon { get; private set; }
        public string CompanyName { get; private set; }
        public ICommand CommandLicenceInfo { get; private set; }
        public string Title { get; private set; }
        public string ToolsDirectory { get; private set; }
        public string Version { get; private set; }
        public string XMLSchemaDirectory { get; private set; }
        #region Action
        /// <summary>
        /// Opens the licence information; any exception is shown through PWDebug instead of leaving
        /// the command.
        /// </summary>
        private void CommandLicenceInfo_Action(object parameter)
        {
            try
            {
                PWUtil5.PWDebug.TraceIn();
                clsHelp.ShowLicenceInfo();
                PWUtil5.PWDebug.TraceOut();
            }
            catch (Exception e)
            {
                PWUtil5.PWDebug.ShowException(e);
            }
        }
        #endregion
    }
}
