using System;
using QuaneVel.Classes.Data;
using Xunit;

namespace QuaneVel.Tests
{
    /// <summary>
    /// The stored form of a list entry; reading and writing the lists go through the Windows
    /// registry and the running core, so only the entry format is tested here.
    /// </summary>
    public class clsFileDescriptionTests
    {
        [Fact]
        public void EntryWithDateRoundTrips()
        {
            var stored = new clsFileDescription(@"C:\p\Plant.QVP", new DateTime(2024, 5, 1, 10, 0, 0)).ToRegValue();
            var fd = clsFileDescription.FactoryFromRegValue(stored);
            Assert.Equal((@"C:\p\Plant.QVP", (DateTime?)new DateTime(2024, 5, 1, 10, 0, 0)), (fd.Filename, fd.LastUsed));
        }

        [Fact]
        public void NeverUsedEntryRoundTripsWithoutDate()
        {
            var stored = new clsFileDescription(@"C:\t\a.TP6", null).ToRegValue();
            Assert.Null(clsFileDescription.FactoryFromRegValue(stored).LastUsed);
        }

        [Fact]
        public void UnreadableDateCountsAsNeverUsed()
        {
            var fd = clsFileDescription.FactoryFromRegValue(@"C:\p\Plant.QVP|yesterday");
            Assert.Equal((@"C:\p\Plant.QVP", (DateTime?)null), (fd.Filename, fd.LastUsed));
        }

        [Fact]
        public void EmptyValueGivesNoEntry()
        {
            Assert.Null(clsFileDescription.FactoryFromRegValue(""));
        }
    }
}
