// Stand-in for the maker's PWID library: identity of every object the core and the frame exchange.
using PWID.Enumerations;

namespace PWID.Interfaces
{
    /// <summary>Unique id, version and kind of an object.</summary>
    public interface IQuaneVelDescriptor
    {
        string Id { get; }

        string Version { get; }

        QuaneVelEnumObjectTyp ObjectTyp { get; }
    }
}
