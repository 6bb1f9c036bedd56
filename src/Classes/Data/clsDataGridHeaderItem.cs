/*
 * Holds a data grid column header's caption, which is set once by the constructor and never
 * changes, and reports the header's popup menu as always visible.
 */
using System.Windows;

namespace QuaneVel.Classes.Data
{
    public class clsDataGridHeaderItem : PWUtil.WPF.Classes.ViewModel.clsVMBase
    {
        private string m_Caption = null;

        public clsDataGridHeaderItem(string caption)
        {
            m_Caption = caption;
        }
        public string Caption
        {
            get
            {
                return m_Caption;
            }
        }
        public Visibility PopupMenuVisible
        {
            get
            {
                return Visibility.Visible;
            }
        }
    }
}
