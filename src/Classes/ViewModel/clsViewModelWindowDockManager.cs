/*
 * View model for the docking area. It exposes a replaceable collection of child UI view models,
 * shows no caption and no close button, and is identified by the fixed WINDOWDOCKMANAGER key.
 */
using System.Collections.ObjectModel;
using PWID.Classes;
using PWID.Interfaces;
using PWUtil.Language.Classes;
using PWUtil5;
using PWUtil.WPF.Windows;
using PWUtil.WPF.Classes.General;
using PWUtil.WPF.Classes.ViewModel;

namespace QuaneVel.Classes.ViewModel
{
    public class clsViewModelWindowDockManager : clsVMBaseUI
    {
        public const string CUIHASHKEY = "WINDOWDOCKMANAGER";

        private ObservableCollection<clsVMBaseUI> m_WindowList;

        public clsViewModelWindowDockManager()
            : base()
        {

        }

        public override void PrepareCloseUI()
        {
            base.PrepareCloseUI();

            // After the base preparation, the list is set to null through the property, which
            // raises PropertyChanged for WindowList.
            this.WindowList = null;
        }
               
        public override string Caption
        {
            get
            {
                return "";
            }
        }

        public override bool CloseButtonVisible
        {
            get
            {
                return false;
            }
        }

        public override string Hashkey
        {
            get
            {
                return CUIHASHKEY;
            }
        }

        /// <summary>
        /// Assigning a new collection raises PropertyChanged; additions and removals inside the
        /// collection are reported by the ObservableCollection itself.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<clsVMBaseUI> WindowList
        {
            get
            {
                return this.m_WindowList;
            }
            set
            {
                m_WindowList = value;
                this.OnPropertyChanged("WindowList");
            }
        }
    }
}
