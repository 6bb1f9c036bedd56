/*
 * Tests that clsFileLogging copies each entry the core adds to a clsLog into the /PROT file, and
 * that it stops once it is disposed.
 */
using System;
using System.IO;
using System.Reflection;
using PWApp;
using QuaneVel.Classes.Helper;
using Xunit;

namespace QuaneVel.Tests
{
    /// <summary>
    /// The /PROT file log.
    /// </summary>
    public class clsFileLoggingTests
    {
        /// <summary>The core writes its log through the internal clsLog.Add.</summary>
        private static void CoreLog(clsLog log, string text)
        {
            // Add is non-public, so reflection reaches the same path that the core's own entries
            // take.
            typeof(clsLog).GetMethod("Add", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(log, new object[] { text });
        }

        [Fact]
        public void ProtFileGetsEachCoreLogEntryUntilDisposed()
        {
            var log = new clsLog();
            // A fresh temporary folder means the file holds only what this test writes.
            var filename = Path.Combine(Directory.CreateTempSubdirectory().FullName, "prot.log");
            using (var filelog = new clsFileLogging(log, filename))
            {
                CoreLog(log, "Opened a.QVP");
                CoreLog(log, "Saved a.QVP");
            }

            // This entry comes after Dispose, so it must not appear in the file.
            CoreLog(log, "Core stopped");
            var lines = File.ReadAllLines(filename);
            // The test drops everything up to the first space at or after index 11 on each line,
            // so only the text after that prefix is compared.
            Assert.Equal(new[] { "Opened a.QVP", "Saved a.QVP" }, Array.ConvertAll(lines, l => l.Substring(l.IndexOf(' ', 11) + 1)));
        }
    }
}
