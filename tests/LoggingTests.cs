/*
 * Exercises the logging library against real files in fresh temporary folders: one test routes the
 * process-wide tracer to a log and checks the line format of each level, the other drives a trace
 * listener past its size limit and checks the zip archive it leaves behind.
 */
using System;
using System.IO;
using System.IO.Compression;
using ElreVel.Logging;
using Xunit;

namespace PrintHub.Tests
{
    public class LoggingTests
    {
        private static string NewFolder()
        {
            // A new GUID folder per call keeps tests apart, and the trailing separator lets
            // callers append a file name by plain concatenation.
            var dir = Path.Combine(Path.GetTempPath(), "printhub-tests", Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void TracerWritesEachLevelToTheLogFile()
        {
            var dir = NewFolder();
            // The tracer is one shared instance, so this setup redirects it for the rest of the
            // process.
            var trace = TracerST.Instance;
            trace.SetupTraceSource("PrintHubTest", dir, "PrintHub.log");

            trace.Info("info entry");
            trace.Warning("warning entry");
            trace.SendMessage(ExceptionMessage.Handled(new InvalidOperationException("boom"), "Could not poll"), TraceLevel.Warning);
            trace.Stop();

            var text = File.ReadAllText(dir + "PrintHub.log");
            // Each entry is expected as the level name, ';1;' and the message; a handled exception
            // adds its caption and a 'Message:' line.
            Assert.Contains("Information;1; info entry", text);
            Assert.Contains("Warning;1; warning entry", text);
            Assert.Contains("Warning;1; Could not poll", text);
            Assert.Contains("Message: boom", text);
        }

        [Fact]
        public void ListenerArchivesToZipAndEmptiesThePastMaxLength()
        {
            var dir = NewFolder();
            // MaxLength 1 is far below the 1500-character lines, so a rollover must happen;
            // exactly one archive is expected, holding the b line.
            var listener = new MyTraceListener(dir, "PrintHub.log") { MaxLength = 1 };
            listener.WriteLine(new string('a', 1500));
            listener.Flush();
            listener.WriteLine(new string('b', 1500));
            listener.Flush();
            listener.WriteLine("after rollover");
            listener.Close();

            var zip = Assert.Single(Directory.GetFiles(dir, "*.zip"));
            using (var archive = ZipFile.OpenRead(zip))
            using (var reader = new StreamReader(Assert.Single(archive.Entries).Open()))
            {
                Assert.Contains(new string('b', 1500), reader.ReadToEnd());
            }
            // .NET Framework reopens the file for the entry after the rollover; CoreCLR does not.
            Assert.DoesNotContain("b", File.ReadAllText(dir + "PrintHub.log"));
        }
    }
}
