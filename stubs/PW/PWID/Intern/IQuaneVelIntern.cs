// Stand-in for the maker's PWID library: the core-internal interfaces the frame reaches through
// (device drivers, project nodes that create their own user interface controls).
using System;
using System.Collections.ObjectModel;
using PWID.Classes;
using PWID.Enumerations;
using PWID.Interfaces;

namespace PWID.Intern.Interfaces
{
    /// <summary>The core's business object, seen from inside: the loaded device drivers.</summary>
    public interface IQuaneVelKernelInt
    {
        ReadOnlyCollection<IQuaneVelDeviceInt> DeviceObjectCollection { get; }
    }

    /// <summary>A loaded device driver.</summary>
    public interface IQuaneVelDeviceInt
    {
        /// <summary>Menu of the given type, for the node (null: the driver's own menu).</summary>
        IAsyncResult BeginGetMenu(QuaneVelEnumMenuTyp menutyp, IQuaneVelProjectNode node, AsyncCallback callback, object state);

        ReadOnlyCollection<QuaneVelMenuItem> EndGetMenu(IAsyncResult asyncResult);

        IAsyncResult BeginStartApplication(QuaneVelEnumUserinterfaceType uityp, string uitypinfo, AsyncCallback callback, object state);
    }

    /// <summary>Project node that creates the control of its user interfaces itself.</summary>
    public interface IQuaneVelProjectNodeInt
    {
        /// <summary>Driver of the node.</summary>
        IQuaneVelDeviceInt DeviceObject { get; }

        IAsyncResult BeginGetWindowControl(QuaneVelEnumUserinterfaceType uityp, string uitypinfo, AsyncCallback callback, object state);

        IQuaneVelControl EndGetWindowControl(IAsyncResult asyncResult);
    }
}
