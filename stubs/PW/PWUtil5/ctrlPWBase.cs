// Stand-in for the maker's PWUtil5 library: base of device user interfaces written with Windows Forms.
namespace PWUtil5
{
    /// <summary>
    /// A hosted control of this kind counts as a Windows Forms user interface.
    /// </summary>
    public class ctrlPWBase : System.Windows.Forms.UserControl
    {
    }
}
