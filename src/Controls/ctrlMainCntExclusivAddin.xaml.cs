using QuaneVel.Classes.ViewModel;

namespace QuaneVel.Controls
{
    /// <summary>
    /// Main content for /EXCLUSIVEADDIN: shows only the add-in's user interface (ChildCtrl).
    /// </summary>
    public partial class ctrlMainCntExclusivAddin : ctrlMainCnt
    {
        public ctrlMainCntExclusivAddin() : base(new clsVMMainCntExclusivAddin())
        {
            InitializeComponent();
        }
    }
}
