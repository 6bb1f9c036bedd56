/*
 * Checks that modVersion.LoadVersion fills a QuaneVelVersion from QuaneVelVersion.txt in a given
 * folder. Keys are matched regardless of case, lines starting with ';' are ignored, and a missing
 * file leaves empty texts with StartWidgetTemplateMode at 1.
 */
using System.IO;
using QuaneVel;
using Xunit;

namespace QuaneVel.Tests
{
    public class modVersionTests
    {
        private static modVersion.QuaneVelVersion Load(string filecontent)
        {
            // Each call gets a fresh temp folder so tests never share a file; null content writes
            // nothing, giving the missing-file case.
            var folder = Directory.CreateTempSubdirectory().FullName;
            if (filecontent != null)
            {
                File.WriteAllText(Path.Combine(folder, "QuaneVelVersion.txt"), filecontent);
            }

            var version = new modVersion.QuaneVelVersion();
            modVersion.LoadVersion(ref version, folder);
            return version;
        }

        [Fact]
        public void ReadsKeysWithoutCase()
        {
            var version = Load("Version=2.1\nTYP=Demo\npatch=SP3\nCompany=ACME\ncontact=x@y\ncompanymainscreen=by ACME\nStartWidgetTemplateMode=0\n");
            Assert.Equal(("2.1", "Demo", "SP3", "ACME", "x@y", "by ACME", 0),
                (version.version, version.typ, version.patch, version.company, version.contact, version.companymainscreen, version.StartWidgetTemplateMode));
        }

        [Fact]
        public void CommentLinesAreSkipped()
        {
            // The commented line carries a different value, so getting 1.0 shows it had no effect.
            Assert.Equal("1.0", Load("; version=9.9\nversion=1.0\n").version);
        }

        [Fact]
        public void MissingFileLeavesTextsEmptyAndShowsTemplates()
        {
            var version = Load(null);
            // Without a file the mode ends as 1, while the file in the first test sets it to 0.
            Assert.Equal(("", 1), (version.version, version.StartWidgetTemplateMode));
        }

        [Fact]
        public void ShippedFileIsReadFromTheProgramFolder()
        {
            var version = new modVersion.QuaneVelVersion();
            // With no folder argument the loader uses its default location, so this passes only if
            // a version file with a non-empty version is there.
            modVersion.LoadVersion(ref version);
            Assert.NotEqual("", version.version);
        }
    }
}
