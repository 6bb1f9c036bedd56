// Stand-in for the maker's PWID library: one entry of the core's error list.
using System;

namespace PWID.Classes
{
    /// <summary>When, from where and what went wrong; Acknowledged is set when the user acknowledges the list.</summary>
    public class QuaneVelErrorDescriptor
    {
        public QuaneVelErrorDescriptor(DateTime timestamp, string source, string description)
        {
            TimeStamp = timestamp;
            Source = source;
            Description = description;
        }

        public DateTime TimeStamp { get; private set; }

        public string Source { get; private set; }

        public string Description { get; private set; }

        public bool Acknowledged { get; set; }
    }
}
