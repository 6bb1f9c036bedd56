using System;
using PWID;
using PWID.Classes;
using PWID.Interfaces;
using PWUtil5;

namespace QuaneVel.Classes.ViewModel
{
    /// <summary>
    /// One add-in of the core's add-in list, loaded or not: its names, its load-at-start setting,
    /// and loading and unloading it while the program runs.
    /// </summary>
    public class clsAddinDesc
    {
        private QuaneVelAddinDescription m_Description;

        public clsAddinDesc(QuaneVelAddinDescription description)
        {
            m_Description = description;
        }

        /// <summary>
        /// 1 loads the add-in at start, 0 does not; setting it stores the setting in the core.
        /// </summary>
        public int AddinState
        {
            get { return m_Description.LoadAtStart ? 1 : 0; }
            set { m_Description.LoadAtStart = (value == 1); }
        }

        public bool Loaded
        {
            get { return GetAddinWrapper() != null; }
        }

        public string Manufacturer
        {
            get { return m_Description.Manufacturer; }
        }

        public string Name
        {
            get { return m_Description.Name; }
        }

        /// <summary>
        /// A protected add-in cannot be unloaded by the user.
        /// </summary>
        public bool ProtectedFlag
        {
            get { return m_Description.Protected; }
        }

        private static clsQuaneVelApplication PWApp
        {
            get { return ((QuaneVelNetWPF.App)System.Windows.Application.Current).PWApp; }
        }

        /// <summary>
        /// The wrapper of the loaded add-in, or null while it is not loaded.
        /// </summary>
        public clsAddinWrapper GetAddinWrapper()
        {
            return PWApp.AddinWrapperList.Find(wrapper => wrapper.Addin.Id == m_Description.Id);
        }

        /// <summary>
        /// Creates the add-in from its assembly and class and hands it to the core and the menus;
        /// true when it is loaded afterwards. A failure goes to the message list.
        /// </summary>
        public bool LoadAddin()
        {
            bool ret = Loaded;
            try
            {
                PWDebug.TraceIn();
                if (!ret)
                {
                    IQuaneVelAddinKernel addin = (IQuaneVelAddinKernel)modAssemby.LoadObject(m_Description.Assembly, m_Description.ClassName, "", "IQuaneVelAddinKernel", "Addin", PWApp.PWPO);
                    PWApp.PWPO.AddAddin(addin);
                    PWApp.AddinWrapperList.Add(new clsAddinWrapper(addin));
                    ret = true;
                }
                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
            return ret;
        }

        /// <summary>
        /// Takes the add-in out of the menus and the core, which releases it; true when it is no longer
        /// loaded. A protected add-in stays loaded.
        /// </summary>
        public bool UnloadAddin()
        {
            bool ret = false;
            try
            {
                PWDebug.TraceIn();
                clsAddinWrapper wrapper = GetAddinWrapper();
                if (wrapper == null)
                {
                    ret = true;
                }
                else if (!ProtectedFlag)
                {
                    PWApp.AddinWrapperList.Remove(wrapper);
                    PWApp.PWPO.RemoveAddin(wrapper.Addin);
                    ret = true;
                }
                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
            return ret;
        }
    }
}
