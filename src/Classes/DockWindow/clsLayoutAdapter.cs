/*
 * Tells the DevExpress dock layout manager to put every item it resolves into the group named
 * TabbedGroup1, whatever the item is.
 */
using DevExpress.Xpf.Docking;


namespace QuaneVel.Classes.DockWindow
{
    public class clsLayoutAdapter : ILayoutAdapter
    {

        #region ILayoutAdapter Members

        public string Resolve(DevExpress.Xpf.Docking.DockLayoutManager owner, object item)
        {
           return "TabbedGroup1";
        }
        #endregion
    }
}
