// Stand-in for the maker's PWID library: an entry of the device catalogue (a device driver).
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using PWID.Classes;
using PWID.Enumerations;

namespace PWID.Interfaces
{
    public interface IQuaneVelCatalogueNode : IQuaneVelDescriptor
    {
        string Name { get; }

        string Vendor { get; }

        string Group { get; }

        string SpecVersion { get; }

        /// <summary>Version of the device type, as the entry states it (Version is the driver's own).</summary>
        string DeviceTypeVersion { get; }

        Icon Icon { get; }

        /// <summary>Protocols the device needs from its parent; empty for a top-level device.</summary>
        ReadOnlyCollection<QuaneVelProtocol> RequiredProtocols { get; }

        /// <summary>Protocols the device offers to children; empty for a device that takes no children.</summary>
        ReadOnlyCollection<QuaneVelProtocol> SupportedProtocols { get; }

        bool Visible { get; }

        IAsyncResult BeginSetVisible(string invokeid, bool visible, AsyncCallback callback, object state);

        bool EndSetVisible(IAsyncResult asyncResult);

        bool UseCaseSupported(QuaneVelEnumDeviceUseCase usecase);
    }

    /// <summary>Catalogue entry that knows when it was last added to a project (null: never).</summary>
    public interface IQuaneVelCatalogueNode2 : IQuaneVelCatalogueNode
    {
        DateTime? LastAdded { get; }
    }
}
