// Stand-in for the maker's PWID library: a device node of the project tree.
using System;
using System.Collections.ObjectModel;
using PWID.Enumerations;

namespace PWID.Interfaces
{
    public interface IQuaneVelProjectNode : IQuaneVelDescriptor
    {
        string Tagname { get; }

        /// <summary>Bus address of the device under its parent.</summary>
        string Address { get; }

        /// <summary>Channel of the parent the device is connected to.</summary>
        string Channel { get; }

        QuaneVelEnumProjectNodeTyp NodeTyp { get; }

        QuaneVelEnumNodeOnlineState OnlineState { get; }

        /// <summary>Catalogue entry (device driver) the node was made from.</summary>
        IQuaneVelCatalogueNode CatalogueObject { get; }

        ReadOnlyCollection<IQuaneVelProjectNode> Children { get; }

        IAsyncResult BeginSetTagname(string invokeid, string tagname, AsyncCallback callback, object state);
    }
}
