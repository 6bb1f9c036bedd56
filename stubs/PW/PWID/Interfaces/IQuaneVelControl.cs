// Stand-in for the maker's PWID library: a device or add-in user interface control (Windows Forms or WPF
// UserControl) that a window hosts.
using System;
using PWID.Enumerations;

namespace PWID.Interfaces
{
    public interface IQuaneVelControl
    {
        /// <summary>Binds the control to its hosting window and to the descriptor whose user interface it shows.</summary>
        IAsyncResult BeginInitialise(IQuaneVelWindow window, IQuaneVelDescriptor source, QuaneVelEnumUserinterfaceType uityp, string uitypinfo, AsyncCallback callback, object state);

        bool EndInitialise(IAsyncResult asyncResult);

        IAsyncResult BeginUnload(AsyncCallback callback, object state);

        bool EndUnload(IAsyncResult asyncResult);
    }

    /// <summary>Control that wants to know when its window is shown.</summary>
    public interface IQuaneVelControl1 : IQuaneVelControl
    {
        IAsyncResult BeginShow(AsyncCallback callback, object state);
    }
}
