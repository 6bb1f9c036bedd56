/*
 * Backs the options dialog. It loads current program parameters into bindable properties, lets the
 * user pick a language and a project view sort order, and writes everything back on save. Picking
 * a language builds a temporary Language for the new LCID, rebuilds the sort-order captions in it
 * and hands it to the callback given at construction. MainLanguage itself is not changed in that
 * step. CommandSave copies every property into the PWApp program parameters and then calls
 * SaveOptions to persist them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using QuaneVel.Classes.View;
using PWUtil5;
using PWUtil.Language.Classes;
using PWUtil.WPF.Classes.General;
using PWID.Enumerations;

namespace QuaneVel.Classes.ViewModel
{
    public class clsVMOptions : clsVMBaseUI
    {
        #region "Members"
        /// <summary>
        /// Display items for the four sort orders. The whole list is replaced each time
        /// UpdateProjectViewSortList runs.
        /// </summary>
        List<clsDataItem> m_ProjectViewSortList = null;
        LanguageDescription m_SelectedLanguage = null;
        /// <summary>
        /// Called with the temporary Language whenever a non-null language is selected. If it is
        /// null, a selection only stores the value.
        /// </summary>
        Action<Language> m_UpdateLanguageCallback = null;
        #endregion "Members"
        #region "Constructors"
        /// <summary>
        /// The sort list is built with the main language before anything is selected from it. The
        /// stored sort order is then looked up by casting its enum value to Int32 and using it as a
        /// list position. That relies on the numeric values matching the order in which
        /// UpdateProjectViewSortList adds the items. The language is written straight to the field,
        /// so the setter's rebuild and callback do not run during construction.
        /// </summary>
        public clsVMOptions(Action<Language> updatelanguagecb)
        {
            m_UpdateLanguageCallback = updatelanguagecb;
            //
            this.CommandSave = new clsCommand(CommandSave_Action);
            //
            this.UpdateProjectViewSortList(((QuaneVelNetWPF.App)System.Windows.Application.Current).MainLanguage);
            //
            this.SelectedProjectViewSort = m_ProjectViewSortList[(Int32)PWApp.ProgramParameterProjectViewSort];
            //
            this.SingleInstance = Convert.ToBoolean(PWApp.ProgramParameterSingleInstance.Value);
            //
            this.ShowError = Convert.ToBoolean(PWApp.ProgramParameterShowDTMErrorMessages.Value);
            //
            this.UseExternalCatalogueScanner = Convert.ToBoolean(PWApp.ProgramParameterUseExternalCatalogScanner.Value);
            //
            this.m_SelectedLanguage = ((QuaneVelNetWPF.App)System.Windows.Application.Current).MainLanguage.SelectedLanguage;
        }
        #endregion "Constructors"
        #region "Destructors"
        protected override bool Dispose(bool disposing)
        {
            return base.Dispose(disposing);
        }
        #endregion "Destructors"
        #region "Public Methods"
        public override void CloseUI()
        {
        }
        #endregion "Public Methods"
        #region "Public Properties"
        public ICommand CommandSave { get; private set; }
        public IList<LanguageDescription> LanguageList
        {
            get
            {
                // Built fresh on every read and ordered by language Name through the SortedList
                // key. Two languages with the same Name would make Add throw.
                SortedList<String, LanguageDescription> list = new SortedList<String, LanguageDescription>();
                foreach (LanguageDescription ld in ((QuaneVelNetWPF.App)System.Windows.Application.Current).MainLanguage.LanguageList)
                {
                    list.Add(ld.Name, ld);
                }
                return list.Values;
            }
        }
        public List<clsDataItem> ProjectViewSortList
        {
            get
            {
                return m_ProjectViewSortList;
            }
        }
        public LanguageDescription SelectedLanguage
        {
            get
            {
                return m_SelectedLanguage;
            }
            set
            {
                // Only a real change goes further, so selecting the current language again neither
                // rebuilds the list nor calls back.
                if (m_SelectedLanguage != value)
                {
                    m_SelectedLanguage = value;
                    // The captions are built from a copy of the main language switched to the new
                    // LCID. That copy is what the callback receives.
                    if (m_SelectedLanguage != null && m_UpdateLanguageCallback != null)
                    {
                        //
                        Language templanguage = new Language(((QuaneVelNetWPF.App)System.Windows.Application.Current).MainLanguage);
                        //
                        templanguage.SetLanguageLCID(m_SelectedLanguage.LCID);
                        //
                        this.UpdateProjectViewSortList(templanguage);
                        //
                        m_UpdateLanguageCallback(templanguage);
                    }
                }
            }
        }
        public clsDataItem SelectedProjectViewSort { get; set; }
        public Boolean SingleInstance { get; set; }
        public Boolean ShowError { get; set; }
        public Boolean UseExternalCatalogueScanner { get; set; }
        #endregion "Public Properties"
        #region "Private Methods"
        /// <summary>
        /// All parameter values are assigned before SaveOptions persists them. An exception at any
        /// step is shown, and the remaining assignments and the save are skipped.
        /// </summary>
        void CommandSave_Action(Object parameter)
        {
            try
            {
                PWDebug.TraceIn();
                //
                PWApp.ProgramParameterSingleInstance.Value = this.SingleInstance;
                PWApp.ProgramParameterShowDTMErrorMessages.Value = this.ShowError;
                PWApp.ProgramParameterUseExternalCatalogScanner.Value = this.UseExternalCatalogueScanner;
                // The language is stored by its FileExtension, not by its LCID.
                PWApp.ProgramParameterLanguage.ValueFromString = this.SelectedLanguage.FileExtension;
                // Each item's Id holds the enum value it was built from, so casting it back
                // restores the sort order.
                PWApp.ProgramParameterProjectViewSort = ((QuaneVelEnumProjectViewSort)this.SelectedProjectViewSort.Id);
                //Save values
                PWApp.SaveOptions();
                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }
        /// <summary>
        /// Each entry pairs a caption from the wpfOptions section, with the enum description passed
        /// as the default text, and the enum value as its Id. PropertyChanged tells bindings that
        /// the list object was replaced.
        /// </summary>
        void UpdateProjectViewSortList(Language language)
        {
            m_ProjectViewSortList = new List<clsDataItem>();
            //
            m_ProjectViewSortList.Add(new clsDataItem(language.GetString("wpfOptions", "ProjectViewColumnTagname", EnumExtension.GetDescription(QuaneVelEnumProjectViewSort.ProjectViewSort_Tagname)), (Int32)QuaneVelEnumProjectViewSort.ProjectViewSort_Tagname));
            m_ProjectViewSortList.Add(new clsDataItem(language.GetString("wpfOptions", "ProjectViewColumnAddress", EnumExtension.GetDescription(QuaneVelEnumProjectViewSort.ProjectViewSort_Address)), (Int32)QuaneVelEnumProjectViewSort.ProjectViewSort_Address));
            m_ProjectViewSortList.Add(new clsDataItem(language.GetString("wpfOptions", "ProjectViewColumnChannel", EnumExtension.GetDescription(QuaneVelEnumProjectViewSort.ProjectViewSort_Channel)), (Int32)QuaneVelEnumProjectViewSort.ProjectViewSort_Channel));
            m_ProjectViewSortList.Add(new clsDataItem(language.GetString("wpfOptions", "ProjectViewColumnDeviceName", EnumExtension.GetDescription(QuaneVelEnumProjectViewSort.ProjectViewSort_DeviceName)), (Int32)QuaneVelEnumProjectViewSort.ProjectViewSort_DeviceName));
            //
            this.OnPropertyChanged("ProjectViewSortList");
        }
        #endregion "Private Methods"
    }
}
