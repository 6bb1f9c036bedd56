/*
 * Wraps a child user control in a full-screen container whose view model also holds the next
 * control and the back, exit and title-bar flags. Instances come only from the static factory,
 * since the constructor is private. On close, the base check runs first, and the view model's
 * CloseUI decides only if that passes.
 */
using System.Windows;
using System.Windows.Controls;
using QuaneVel.Classes.Data;
using QuaneVel.Classes.ViewModel;
using PWID;

namespace QuaneVel.Controls
{
    /// <summary>
    /// Interaction logic for ctrlMainCntFullscreenContainer.xaml
    /// </summary>
    public partial class ctrlMainCntFullscreenContainer : ctrlMainCnt
    {
        public static ctrlMainCntFullscreenContainer FactoryCreateControl(ctrlMainCnt nextctrl, UserControl childctrl, bool allowback = false, bool allowexit = false, bool windowtitlebar = true)
        {
            var viewmodel = new clsVMMainCntFullscreenContainer(nextctrl, childctrl, allowback, allowexit, windowtitlebar);
            return new ctrlMainCntFullscreenContainer(viewmodel);
        }
        private ctrlMainCntFullscreenContainer(clsVMMainCntFullscreenContainer viewmodel) : base(viewmodel)
        {
            InitializeComponent();
        }
        internal override bool PrepareClose()
        {
            var ret = base.PrepareClose();
            // A refusal from the base class skips CloseUI, so the container's UI stays untouched.
            if (ret)
            {
                if (ViewModel is clsVMMainCntFullscreenContainer clsVM)
                {
                    ret = clsVM.CloseUI();
                }
            }
            return ret;
        }

    }
}
