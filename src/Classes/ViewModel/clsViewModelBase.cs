using PWUtil.WPF.Classes.ViewModel;
using QuaneVelNetWPF;
using System.Windows;
using PWUtil.Language.Classes;

namespace QuaneVel.Classes.ViewModel
{
    public abstract class clsViewModelBase : clsVMBase
    {
        public clsViewModelBase()
        {
        }

        /// <summary>
        /// Valid only while the running Application is the QuaneVelNetWPF App; any other host fails
        /// the cast.
        /// </summary>
        public clsQuaneVelApplication PWApp
        {
            get
            {
                return ((App)Application.Current).PWApp;
            }
        }
    }
}
