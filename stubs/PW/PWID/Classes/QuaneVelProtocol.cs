// Stand-in for the maker's PWID library: a communication protocol a catalogue entry requires or supports.
namespace PWID.Classes
{
    /// <summary>Protocols are matched by Id; Name is shown.</summary>
    public class QuaneVelProtocol
    {
        public QuaneVelProtocol(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; private set; }

        public string Name { get; private set; }
    }
}
