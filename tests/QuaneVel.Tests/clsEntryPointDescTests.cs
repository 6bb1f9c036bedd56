/*
 * Tests how clsEntryPointDesc splits an entry point into addin id, UI type, UI type info,
 * template, EPA profile and window type, separated by '|'. Missing trailing parts become empty
 * strings. A UI type given by name is stored as its number, and an unknown name leaves UiTyp null.
 */
using System;
using QuaneVel;
using Xunit;

namespace QuaneVel.Tests
{
    public class clsEntryPointDescTests
    {
        [Fact]
        public void SplitsAllParts()
        {
            var desc = new clsEntryPointDesc(@"ADDIN1|4|FUNCTIONID=42|C:\t\a.TP6|Profile1|MDI");
            Assert.Equal(
                new object[] { "ADDIN1", 4, "FUNCTIONID=42", @"C:\t\a.TP6", "Profile1", "MDI" },
                new object[] { desc.AddinId, desc.UiTyp, desc.UiTypInfo, desc.Template, desc.EpaProfile, desc.WindowType });
        }

        [Fact]
        public void MissingTrailingPartsAreEmpty()
        {
            var desc = new clsEntryPointDesc("ADDIN1|4");
            Assert.Equal(new[] { "", "", "", "" }, new[] { desc.UiTypInfo, desc.Template, desc.EpaProfile, desc.WindowType });
        }

        [Fact]
        public void UiTypNameIsWrittenBackAsNumber()
        {
            var desc = new clsEntryPointDesc("ADDIN1|about");
            Assert.Equal(4, Convert.ToInt32(desc.UiTyp.ToString()));
        }

        [Fact]
        public void InvalidUiTypIsLeftUnset()
        {
            // App then finds /UITYPE empty and reports it as invalid.
            Assert.Null(new clsEntryPointDesc("ADDIN1|nonsense").UiTyp);
        }
    }
}
