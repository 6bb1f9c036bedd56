/*
 * Holds a fixed message text for a message box view, set once by the constructor and then
 * read-only.
 */
namespace QuaneVel.Classes.ViewModel
{
    public class clsViewModelMessageBox : clsViewModelBase
    {
        string m_Text = "";

        public clsViewModelMessageBox(string text)
        {
            m_Text = text;
        }

        public string Text
        {
            get
            {
                return m_Text;
            }
        }
    }
}
