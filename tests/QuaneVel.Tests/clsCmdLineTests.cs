/*
 * Tests how clsCmdLine parses "/KEY=value" arguments. A switch with no '=' gets an empty value,
 * keys are matched regardless of case, and only the first '=' splits key from value. An argument
 * without a leading '/' gives no entry, and AddCmdLineEntry replaces an entry that came from the
 * arguments.
 */
using QuaneVel;
using Xunit;

namespace QuaneVel.Tests
{
    public class clsCmdLineTests
    {
        [Fact]
        public void KeyValueArgumentGivesItsValue()
        {
            var cmdline = new clsCmdLine(new[] { @"/PROJECT=C:\p\Plant.QVP" });
            Assert.Equal(@"C:\p\Plant.QVP", cmdline.GetCmdLineEntry("PROJECT").Value);
        }

        [Fact]
        public void SwitchWithoutValueIsPresentWithEmptyValue()
        {
            var cmdline = new clsCmdLine(new[] { "/EXCLUSIVEADDIN" });
            Assert.Equal("", cmdline.GetCmdLineEntry("EXCLUSIVEADDIN").Value);
        }

        [Fact]
        public void KeysIgnoreCase()
        {
            var cmdline = new clsCmdLine(new[] { "/Template=a.TP6" });
            Assert.Equal("a.TP6", cmdline.GetCmdLineEntry("TEMPLATE").Value);
        }

        [Fact]
        public void OnlyTheFirstEqualSignSeparates()
        {
            var cmdline = new clsCmdLine(new[] { "/CONFIGSTRING=FUNCTIONID=42" });
            // "/CONFIGSTRING=FUNCTIONID=42" gives key CONFIGSTRING and value "FUNCTIONID=42".
            Assert.Equal("FUNCTIONID=42", cmdline.GetCmdLineEntry("CONFIGSTRING").Value);
        }

        [Fact]
        public void MissingKeyGivesNull()
        {
            // "PROT=b" has no leading slash, so no PROT entry is expected even though the text
            // names it.
            var cmdline = new clsCmdLine(new[] { "/PROJECT=a", "PROT=b" });
            Assert.Null(cmdline.GetCmdLineEntry("PROT"));
        }

        [Fact]
        public void AddedEntryReplacesTheGivenOne()
        {
            var cmdline = new clsCmdLine(new[] { "/UITYPE=1" });
            // The lower-case key must still replace the /UITYPE given on the command line.
            cmdline.AddCmdLineEntry("uitype", "4");
            Assert.Equal("4", cmdline.GetCmdLineEntry("UITYPE").Value);
        }
    }
}
