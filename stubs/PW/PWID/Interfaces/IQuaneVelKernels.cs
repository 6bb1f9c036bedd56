// Stand-in for the maker's PWID library: the kernels (core user interface, add-ins) and the user
// interface information a descriptor gives.
using System;
using System.Collections.ObjectModel;
using PWID.Classes;
using PWID.Enumerations;

namespace PWID.Interfaces
{
    /// <summary>The core's user interface part.</summary>
    public interface IQuaneVelUIKernel : IQuaneVelDescriptor
    {
    }

    /// <summary>User interface kernel that creates the window for a descriptor's user interface.</summary>
    public interface IQuaneVelUIKernel2 : IQuaneVelUIKernel
    {
        IAsyncResult BeginGetWindowControl(IQuaneVelDescriptor src, QuaneVelEnumUserinterfaceType uityp, string uitypinfo, IQuaneVelControl pwctrl, AsyncCallback callback, object state);

        IQuaneVelWindow EndGetWindowControl(IAsyncResult asyncResult);
    }

    /// <summary>An add-in.</summary>
    public interface IQuaneVelAddinKernel : IQuaneVelDescriptor
    {
        /// <summary>Starts the add-in's own (modal) application for the user interface type.</summary>
        IAsyncResult BeginStartApplication(QuaneVelEnumUserinterfaceType uityp, string uitypinfo, AsyncCallback callback, object state);

        /// <summary>The add-in's entries of a menu, for the node (null outside the device menu).</summary>
        IAsyncResult BeginGetMenu(QuaneVelEnumMenuTyp menutyp, IQuaneVelProjectNode node, AsyncCallback callback, object state);

        ReadOnlyCollection<QuaneVelMenuItem> EndGetMenu(IAsyncResult asyncResult);
    }

    /// <summary>Descriptor that tells how each of its user interfaces is displayed.</summary>
    public interface IQuaneVelControlInformation
    {
        IAsyncResult BeginGetUserInterfaceInfo(QuaneVelEnumUserinterfaceType uityp, string uitypinfo, AsyncCallback callback, object state);

        QuaneVelUserInterfaceInformation EndGetUserInterfaceInfo(IAsyncResult asyncResult);
    }
}
