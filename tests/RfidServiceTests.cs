/*
 * Tests the hub's language-monitor message loop over a real named pipe and over a scripted
 * connection, along with the RFID tab and the updater's exit-code mapping. Messages are
 * comma-separated lines such as '<RFID>,Printer=...,HexData=...'; the loop parses each one, acts
 * on the RFID printer and answers LM_Proceed, PH_Abort or nothing. Scripted answers decide the
 * retry and unknown-printer questions, and polling helpers give background work up to 20 seconds
 * to finish.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ElreVel.UI.WPF.MVVM;
using PrinterLibrary;
using PrintHub.Model;
using PrintHub.Model.Communication;
using PrintHub.ViewModel;
using StandIns;
using Xunit;

namespace PrintHub.Tests
{
    public class RfidServiceTests
    {
        /// <summary>
        /// Answers each question with the next answer given, then No.
        /// </summary>
        private class ScriptedInteraction : IInteractionService
        {
            private readonly Queue<bool> _answers;
            public ScriptedInteraction(params bool[] answers) { _answers = new Queue<bool>(answers); }
            public int Questions { get; private set; }
            public void CursorBusy() { }
            public void CursorNormal() { }
            public void Dispatch(Action action) => action();
            /// <summary>
            /// Confirm boxes go through the question path, so they are counted and scripted too;
            /// message boxes are neither.
            /// </summary>
            public bool ShowConfirmBox(string caption, string message) => ShowQuestionBox(caption, message);
            public void ShowMessageBox(string caption, string message) { }
            public bool ShowQuestionBox(string caption, string message) { Questions++; return _answers.Count > 0 && _answers.Dequeue(); }
            public void ShowViewModelAsWindow(object viewModel) { }
        }

        /// <summary>
        /// Hands the loop its messages one by one and keeps its responses.
        /// </summary>
        private class ScriptedConnection : ILangMonComm
        {
            private readonly Queue<string> _messages;
            public ScriptedConnection(params string[] messages) { _messages = new Queue<string>(messages); }
            public List<string> Responses { get; } = new List<string>();
            /// <summary>
            /// Both members lock because the loop reads and answers on its own thread while the
            /// test inspects Responses; null means no message is left.
            /// </summary>
            public string GetNextMessage() { lock (_messages) return _messages.Count > 0 ? _messages.Dequeue() : null; }
            public void SendResponse(string response) { lock (Responses) Responses.Add(response); }
            public void Disconnect() { }
        }

        private readonly StandInPrinter _device = new StandInPrinter();
        /// <summary>
        /// A fresh pipe name per test instance keeps servers and clients of different tests apart.
        /// </summary>
        private readonly string _pipeName = "PrintHubTest" + Guid.NewGuid().ToString("N");

        private RX500 NewRfidPrinter(bool calibrated)
        {
            var printer = new RX500("RFID", _device);
            // Calibrated puts the antenna at the device's physical position, where the tag is
            // found; otherwise tag reads fail.
            if (calibrated) printer.RfidModule.SetAntennaPosition(StandInPrinter.PhysicalAntenna);
            return printer;
        }

        /// <summary>
        /// Runs one message through the hub's loop on a real pipe and returns the stand-in's reply.
        /// </summary>
        private string RoundTrip(ITorlafenPrinter printer, string line, IInteractionService interaction)
        {
            // A single server instance; HandleNextCommand runs on a task so the client call below
            // can connect and be answered, and the 30-second wait bounds a hung loop before the
            // server is disposed.
            using (var server = new NamedPipeServerStream(_pipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte))
            {
                var connection = new LanguageMonitorConnection(new NamedPipeServerWrapper(server));
                var loop = new MessageLoop(connection, new CommandParser(new TorlafenPrinterCollection(new[] { printer })), interaction);
                var hub = Task.Run(() => loop.HandleNextCommand());
                var reply = LanguageMonitorClient.SendLine(line, _pipeName);
                hub.Wait(30000);
                return reply;
            }
        }

        [Fact]
        public void MessageLoopWritesTheTagThenServesTheNextSession()
        {
            var printer = NewRfidPrinter(calibrated: true);
            using (var server = new NamedPipeServerStream(_pipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte))
            {
                var connection = new LanguageMonitorConnection(new NamedPipeServerWrapper(server));
                var loop = new MessageLoop(connection, new CommandParser(new TorlafenPrinterCollection(new[] { printer })), new ScriptedInteraction());
                // Start keeps serving: after the first session the pipe must accept a second
                // client, run on a task with a 20-second limit.
                loop.Start();
                // The hex data is written to the Data segment from byte 0.
                Assert.Equal("LM_Proceed", LanguageMonitorClient.SendLine("<RFID>,Printer=RFID,HexData=3008ABCD,StartByte=0", _pipeName));
                Assert.Equal("3008ABCD", _device.TagData(Segment.Data));
                var second = Task.Run(() => LanguageMonitorClient.SendLine("<TEST>", _pipeName));
                Assert.True(second.Wait(20000));
                Assert.Equal("LM_Proceed", second.Result);
                loop.Stop();
                Assert.False(loop.IsRunning);
            }
        }

        [Fact]
        public void MessageLoopGoesOnAfterAFeedPageItCannotServe()
        {
            var connection = new ScriptedConnection("LM_FeedPage", "<TEST>");
            // With no printers the feed-page request cannot be served, yet the loop must go on and
            // answer the next message.
            var loop = new MessageLoop(connection, new CommandParser(new TorlafenPrinterCollection()), new ScriptedInteraction());
            loop.Start();
            WaitUntil(() => { lock (connection.Responses) return connection.Responses.Contains("LM_Proceed"); });
            loop.Stop();
        }

        [Fact]
        public void MissingTagAsksToRetryPrintsTheRejectMarkThenAborts()
        {
            var printer = NewRfidPrinter(calibrated: false);
            // The first Yes retries the missing tag, the second answer No gives up; the reject
            // mark is the purge job.
            var interaction = new ScriptedInteraction(true, false);
            var reply = RoundTrip(printer, "<RFID>,Printer=RFID,HexData=3008", interaction);
            Assert.Equal("PH_Abort", reply);
            Assert.Equal(2, interaction.Questions);
            Assert.Equal(new[] { "LX910_Purge" }, _device.Jobs);
        }

        [Fact]
        public void BadMessagesEndAsTheCodeSays()
        {
            var printer = NewRfidPrinter(calibrated: true);
            var interaction = new ScriptedInteraction();
            // Questions accumulate on one interaction: a missing Printer key aborts without
            // asking, an unknown printer asks once (answered No), and a value with two '=' aborts;
            // LM_ClosePipe gets an empty reply.
            Assert.Equal("PH_Abort", RoundTrip(printer, "<RFID>,HexData=3008", interaction));
            Assert.Equal(0, interaction.Questions);
            Assert.Equal("PH_Abort", RoundTrip(printer, "<RFID>,Printer=Other,HexData=3008", interaction));
            Assert.Equal(1, interaction.Questions);
            Assert.Equal("PH_Abort", RoundTrip(printer, "<RFID>,Printer=RFID,HexData=30=08", interaction));
            Assert.Equal("LM_Proceed", RoundTrip(printer, "<TEST>", interaction));
            Assert.Equal("", RoundTrip(printer, "LM_ClosePipe", interaction));
            // Called directly, parsing an RFID command with no matching printer throws, and a
            // value holding an extra '=' is a format error.
            Assert.Throws<InvalidOperationException>(() => new CommandParser(new TorlafenPrinterCollection())
                .ParseCommandFromMessage("<RFID>,Printer=RFID,HexData=3008"));
            Assert.Throws<FormatException>(() => MessageLoop.ParseValueString("Printer", new[] { "Printer=a=b" }));
        }

        [Fact]
        public void RfidTabCalibratesAndCountsTheReadWriteTest()
        {
            var printer = NewRfidPrinter(calibrated: false);
            var tab = new RfidViewModel(printer, new ScriptedInteraction());
            // Offline, the test ends as failed; online but uncalibrated, it only counts failures.
            _device.Online = false;
            tab.StartReadWriteTestCommand.Execute(null);
            WaitUntil(() => tab.ActionText == "Test failed" && !tab.ReadTestExecuting);
            _device.Online = true;
            RunReadWriteTest(tab);
            Assert.True(tab.ReadTestFailures > 0);
            Assert.Equal(0, tab.ReadTestSuccesses);

            // Calibration moves the reported antenna to the physical position within three
            // decimals and reports field strength 12.
            Assert.True(tab.CalibrateCommand.CanExecute(null));
            tab.CalibrateCommand.Execute(null);
            WaitUntil(() => !tab.CalibrationExecuting);
            Assert.Equal("Calibration Success", tab.ActionText);
            Assert.Equal(StandInPrinter.PhysicalAntenna, tab.RfidPosition, 3);
            Assert.Equal(12, tab.FieldStrength);
            Assert.NotEmpty(tab.Calibration.CalibrationResult);

            tab.ClearTestResultsCommand.Execute(null);
            RunReadWriteTest(tab);
            Assert.True(tab.ReadTestSuccesses > 0);
            Assert.Equal(0, tab.ReadTestFailures);
            // After the runs, status polling is unblocked and the tag is back at location 0.
            Assert.False(printer.BlockUpdateStatus);
            Assert.Equal(0.0, _device.TagLocation);
        }

        [Theory]
        [InlineData(1, UpdateState.NoUpdates)]
        [InlineData(2, UpdateState.UpdatesFound)]
        [InlineData(0, UpdateState.UpdateFailed)]
        [InlineData(5, UpdateState.UpdateFailed)]
        public void UpdaterExitCodesMapToUpdateStates(int exitCode, UpdateState expected)
        {
            // The lock serialises the theory cases, which share the updater file, the current
            // directory and environment variables.
            lock (typeof(Updater))
            {
                // A script is placed at the updater location and made executable; the two
                // variables set its exit code and the file it logs its arguments to.
                File.Copy(Path.Combine(AppContext.BaseDirectory, "TorlafenUpdater.sh"), Updater.UpdaterLocation, true);
                File.SetUnixFileMode(Updater.UpdaterLocation, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
                var workingDirectory = Directory.GetCurrentDirectory();
                Directory.SetCurrentDirectory(Path.GetTempPath());
                var log = Path.GetTempFileName();
                Environment.SetEnvironmentVariable("TORLAFEN_UPDATER_ANSWER", exitCode.ToString());
                Environment.SetEnvironmentVariable("TORLAFEN_UPDATER_LOG", log);
                try
                {
                    Assert.True(Updater.UpdaterInstalled);
                    Assert.Equal(expected, Updater.CheckForUpdates(VersionPriority.Beta, "en-US"));
                    // The updater must be started with quick mode, the version priority and the
                    // language.
                    Assert.Equal("-quick version=Beta language=en-US", File.ReadAllText(log).Trim());
                }
                finally
                {
                    Directory.SetCurrentDirectory(workingDirectory);
                    File.Delete(Updater.UpdaterLocation);
                }
                // With the script deleted the updater is missing and CheckForUpdates throws.
                Assert.Throws<InvalidOperationException>(() => Updater.CheckForUpdates(VersionPriority.Release, "en-US"));
            }
        }

        private static void RunReadWriteTest(RfidViewModel tab)
        {
            tab.StartReadWriteTestCommand.Execute(null);
            // Waits for at least one result before stopping, then for the test to wind down.
            WaitUntil(() => tab.ReadTestSuccesses + tab.ReadTestFailures > 0);
            tab.StopReadWriteTestCommand.Execute(null);
            WaitUntil(() => !tab.ReadTestExecuting);
        }

        private static void WaitUntil(Func<bool> condition)
        {
            // Polls every 50 ms for up to 20 s; the final check also passes a condition that
            // turned true at the deadline.
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < 20000) Thread.Sleep(50);
            Assert.True(condition());
        }
    }
}
