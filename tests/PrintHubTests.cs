/*
 * Drives the hub's view models against a StandInPrinter: error lists and their step-by-step
 * solutions, the alignment, settings and label-feed tabs, the application options with the support
 * report, and the crash report. Dialogs are answered by a scripted interaction service that runs
 * dispatched work on the calling thread, so every effect can be asserted right after the call.
 * Most tests build an LX910 on the device, change the device's state, call UpdateStatus to poll
 * it, and then check what the view models show or which bytes reached the device.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using ElreVel.UI.WPF.MVVM;
using PrinterLibrary;
using PrintHub.Model;
using PrintHub.Model.Instructions;
using PrintHub.Properties;
using PrintHub.ViewModel;
using PrintHub.ViewModel.Tabs;
using StandIns;
using Xunit;

// The tracer, the settings and the updater's file are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrintHub.Tests
{
    /// <summary>
    /// Answers the dialogs as a test tells it to and runs dispatched work at once.
    /// </summary>
    internal class TestInteraction : IInteractionService
    {
        /// <summary>
        /// The reply given to every confirm and question box; a test can change it between calls.
        /// </summary>
        public bool Answer { get; set; } = true;
        /// <summary>
        /// Counts every box shown, message boxes included.
        /// </summary>
        public int Questions { get; private set; }
        public void CursorBusy() { }
        public void CursorNormal() { }
        public void Dispatch(Action action) => action();
        public bool ShowConfirmBox(string caption, string message) { Questions++; return Answer; }
        public void ShowMessageBox(string caption, string message) => Questions++;
        public bool ShowQuestionBox(string caption, string message) { Questions++; return Answer; }
        public void ShowViewModelAsWindow(object viewModel) { }
    }

    public class PrintHubTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test starts with its own
        /// device.
        /// </summary>
        private readonly StandInPrinter _device = new StandInPrinter();

        [Fact]
        public void ErrorSolutionActionReachesThePrinterAndDismissedErrorsStayDismissed()
        {
            // With the alignment flag and error flag 0x01 set, the view model lists an
            // AlignmentNeeded error and a PaperOut error.
            _device.AlignmentNeeded = true;
            _device.ErrorFlags = 0x01;
            var printer = new LX910("Label", _device);
            var viewModel = new PrinterViewModel(printer, new StatisticDictionary());

            var alignment = viewModel.PrinterErrors.Single(e => e.InternalError == PrinterError.AlignmentNeeded);
            Assert.Equal("Alignment needed", alignment.Title);
            Assert.Equal(ErrorPriority.High, alignment.Priority);
            var step = alignment.Solution.CurrentStep;
            Assert.Contains("Print the alignment page", step.Text);
            var suppress = step.PossibleActions.OfType<InstructionAction>().Single();
            Assert.True(suppress.IsPossible);
            // Running the suppress action must clear bit 0x80 of system-page byte 0x1B on the
            // device.
            Assert.True(suppress.Execute());
            Assert.Equal(0, _device.SystemPage[0x1B] & 0x80);

            var paperOut = viewModel.PrinterErrors.Single(e => e.InternalError == PrinterError.PaperOut);
            // After the next poll the suppressed alignment error is gone, while the very same
            // PaperOut object stays and keeps the Ignored priority the user gave it; clearing the
            // device's flags then empties the list.
            paperOut.Priority = ErrorPriority.Ignored;
            printer.UpdateStatus();
            Assert.DoesNotContain(viewModel.PrinterErrors, e => e.InternalError == PrinterError.AlignmentNeeded);
            Assert.Same(paperOut, viewModel.PrinterErrors.Single());
            Assert.Equal(ErrorPriority.Ignored, paperOut.Priority);
            _device.ErrorFlags = 0;
            printer.UpdateStatus();
            Assert.Empty(viewModel.PrinterErrors);
        }

        [Fact]
        public void EveryPrinterErrorHasASolutionAndText()
        {
            var printer = new LX910("Label", _device);
            foreach (PrinterError error in Enum.GetValues(typeof(PrinterError)))
            {
                var ui = new PrinterErrorUI(error, printer);
                Assert.NotNull(ui.Description);
                Assert.NotEmpty(ui.Solution);
                // Priority follows enum order: values before AlignmentNeeded are Low, it and all
                // later ones are High, so reordering the enum changes this expectation.
                Assert.Equal(error < PrinterError.AlignmentNeeded ? ErrorPriority.Low : ErrorPriority.High, ui.Priority);
            }
        }

        [Fact]
        public void InsertInstructionLeadsThroughTheCartridgeChange()
        {
            _device.ErrorFlags = 0x08; // InkEmpty
            var printer = new LX910("Label", _device);
            var error = new PrinterViewModel(printer, new StatisticDictionary()).PrinterErrors.Single();
            var set = error.Solution;
            // Executing the insert action replaces the current step with the cartridge-change
            // steps, which start at 'Open the cover'.
            var change = set.CurrentStep.PossibleActions.OfType<InsertInstruction>().First();

            Assert.True(change.Execute());
            Assert.Equal("Open the cover", set.CurrentStep.Title);
            while (set.CurrentStep.PossibleActions.Count == 0) set.Next();
            // Steps without actions are skipped; the first step that has one prints the alignment
            // job, the only job the device receives. Two more Next calls run past the last step,
            // leaving no current step and CanNext false.
            Assert.True(set.CurrentStep.PossibleActions.Single().Execute());
            Assert.Equal(new[] { "LX910_Align" }, _device.Jobs);
            set.Next();
            set.Next();
            Assert.Null(set.CurrentStep);
            Assert.False(set.CanNext);
        }

        [Fact]
        public void OffsetEditReachesThePrinterAfterTheQuietMoment()
        {
            var printer = new LX910("Label", _device);
            var alignment = new PrintAlignmentViewModel(printer);
            // Two quick edits are aggregated: the view model shows the latest value and
            // 'Saving...' while the device still holds 0.
            alignment.TopOfFormOffset = 4;
            alignment.TopOfFormOffset = 6;
            Assert.Equal("Saving...", alignment.ChangesSavedState);
            Assert.Equal(6, alignment.TopOfFormOffset);
            Assert.Equal(0, _device.SystemPage[0x0D]);

            // Within 20 seconds the value 6 must arrive, and only one command with 0x00, 0x0D at
            // index 2 and 3 may be sent, so the intermediate 4 never reaches the device.
            Assert.True(SpinWait.SpinUntil(() => _device.SystemPage[0x0D] == 6, 20000));
            Assert.Single(_device.Commands, c => c[2] == 0x00 && c[3] == 0x0D);
            // The aggregator clears its pending value just after the command returns.
            Assert.True(SpinWait.SpinUntil(() => { printer.UpdateStatus(); return alignment.ChangesSavedState == "All changes saved"; }, 20000));
            Assert.Equal(6, alignment.TopOfFormOffset);

            // Unlike the offset, this toggle is expected on the device at once, with no waiting.
            alignment.ScanEdgesEnabled = true;
            Assert.Equal(1, _device.SystemPage[0x22]);
        }

        [Fact]
        public void SettingsTabChecksUsbSerialAndSendsItsCommands()
        {
            var printer = new LX910("Label", _device);
            var settings = new PrinterSettingsViewModel(printer);
            // These are the device's starting values as the tab shows them.
            Assert.Equal(1, settings.UsbSerialNumber);
            Assert.Equal(30, settings.MaintenanceSpits);
            Assert.Equal("3.05", settings.PrinterFirmwareVersionFormatted);
            Assert.Equal("01.02", settings.STM32VersionFormatted);

            // 1234 is out of range, so NewUsbValid turns false; GenerateUsb picks a valid number,
            // which SetUsbSerialNumber sends as three zero-padded digits.
            settings.UsbSerialNumber = 1234;
            Assert.False(settings.NewUsbValid);
            settings.GenerateUsb();
            Assert.True(settings.NewUsbValid);
            var chosen = settings.UsbSerialNumber;
            settings.SetUsbSerialNumber();
            Assert.Equal(chosen.ToString("D3"), _device.UsbSerial);

            // Each toggle is followed by a poll; both must read back true and together leave byte
            // 0x1B at 0x04.
            settings.LoopCreation = true;
            printer.UpdateStatus();
            settings.SuppressAlignmentFlag = true;
            printer.UpdateStatus();
            Assert.True(settings.LoopCreation);
            Assert.True(settings.SuppressAlignmentFlag);
            Assert.Equal(0x04, _device.SystemPage[0x1B]);

            // A nonzero offset placed on the device is expected back at 0 after the factory reset.
            _device.SystemPage[0x0D] = 9;
            settings.ResetFactoryDefaults();
            Assert.Equal(0, _device.SystemPage[0x0D]);

            Assert.True(settings.HasPaper());
            // The end-of-roll flag makes HasPaper false after the next poll.
            _device.ErrorFlags = 0x200; // EndOfRoll
            printer.UpdateStatus();
            Assert.False(settings.HasPaper());
            settings.CalibratePaperOut();
            Assert.True(_device.PaperOutCalibrated);
        }

        [Fact]
        public void SensorModeChoiceReachesThePrinter()
        {
            var printer = new LX910("Label", _device);
            var feed = new LabelFeedViewModel(printer);
            Assert.Equal(TOFSensorType.ThroughMode, feed.SensorMode.Type);
            feed.SensorMode = feed.SensorModes.Single(m => m.Type == TOFSensorType.ReflectiveMode);
            feed.PresentMode = PresentMode.PresentOnCount;
            printer.UpdateStatus();
            Assert.Equal(new SensorModeUI(TOFSensorType.ReflectiveMode), feed.SensorMode);
            Assert.Equal("Reflective (black mark)", feed.SensorMode.ToString());
            Assert.Equal(PresentMode.PresentOnCount, feed.PresentMode);
        }

        [Fact]
        public void OptionsSaveAndReadBackAndSupportReportHoldsEachEntryOnce()
        {
            var interaction = new TestInteraction { Answer = false };
            // Answer is false first: turning beta updates on asks a question, and declining leaves
            // the setting off.
            var options = new ApplicationOptionsViewModel(interaction);
            Assert.Contains(options.Languages, culture => culture.Name == "en-US");
            // UpdaterMissing is expected, as no updater file is put in place by this test.
            Assert.Equal(UpdateState.UpdaterMissing, options.LastUpdateState);
            options.CheckForBetaUpdates = true;
            Assert.False(Settings.Default.BetaUpdates);
            interaction.Answer = true;
            options.CheckForBetaUpdates = true;
            // Changes reach Settings.Default at once; CommitChanges saves them, and Reload after
            // it shows they were stored. DaysBetweenUpdates is kept as a TimeSpan of that many
            // days.
            options.DaysBetweenUpdates = 3;
            options.CloseAfterPrintComplete = false;
            Assert.True(Settings.Default.BetaUpdates);
            Assert.Equal(TimeSpan.FromDays(3), Settings.Default.UpdateCheckSpan);
            Assert.False(Settings.Default.ShutDownAfterPrinting);
            options.CommitChanges();
            try
            {
                Settings.Default.Reload();
                Assert.True(options.CheckForBetaUpdates);
                Assert.Equal(3, options.DaysBetweenUpdates);

                var dir = Path.Combine(Path.GetTempPath(), "printhub-tests", Guid.NewGuid().ToString("N"));
                var logs = Path.Combine(dir, "logs") + Path.DirectorySeparatorChar;
                // The shared tracer is pointed at a logs folder inside the report directory so the
                // report picks up this line.
                ElreVel.Logging.TracerST.Instance.SetupTraceSource("SupportTest", logs, "PrintHub.log");
                ElreVel.Logging.TracerST.Instance.Info("support log line");
                SupportReport.LogFolder = logs;
                // Generating the same report twice must not duplicate entries: the zip holds
                // exactly the log and the settings dump, with no crash text, and the span appears
                // in TimeSpan's d.hh:mm:ss form.
                options.GenerateReport(dir, "Support.zip");
                options.GenerateReport(dir, "Support.zip");

                using (var zip = ZipFile.OpenRead(Path.Combine(dir, "Support.zip")))
                {
                    Assert.Equal(new[] { "PrintHub.log", "Settings.txt" }, zip.Entries.Select(entry => entry.FullName).OrderBy(name => name));
                    Assert.Contains("support log line", Read(zip, "PrintHub.log"));
                    Assert.Contains("UpdateCheckSpan: 3.00:00:00", Read(zip, "Settings.txt"));
                    Assert.Null(zip.GetEntry("Crash.txt"));
                }
                Assert.Equal(dir, Settings.Default.SaveLocations.SupportReportLocation);
            }
            finally
            {
                // Settings are shared by the process, so the defaults are restored even when an
                // assertion fails.
                Settings.Default.Reset();
            }
        }

        [Fact]
        public void CrashReportZipHoldsTheException()
        {
            var dir = Path.Combine(Path.GetTempPath(), "printhub-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Exception thrown;
            // Throwing gives the exception a stack trace, which the report must carry, as the
            // check for this method's name shows.
            try { throw new InvalidOperationException("poll failed"); }
            catch (Exception e) { thrown = e; }
            var crash = new CrashReportViewModel(thrown, dir) { Steps = "Opened the options" };
            crash.SaveReport();

            var zipPath = Assert.Single(Directory.GetFiles(dir, "Crash_*.zip"));
            using (var zip = ZipFile.OpenRead(zipPath))
            {
                var text = Read(zip, "Crash.txt");
                Assert.Contains("Message: poll failed", text);
                Assert.Contains("Steps: Opened the options", text);
                Assert.Contains(nameof(CrashReportZipHoldsTheException), text);
            }
        }

        /// <summary>
        /// Opens a named entry and returns all its text; callers pass only entries they expect to
        /// exist.
        /// </summary>
        private static string Read(ZipArchive zip, string name)
        {
            using (var reader = new StreamReader(zip.GetEntry(name).Open()))
                return reader.ReadToEnd();
        }
    }
}
