/*
 * Backs an RFID panel. It runs either a calibration or a read/write test on a background thread
 * against the printer's RFID module, and reports progress through ActionText and the
 * ReadWriteSteps list. Each run is held in its own Thread property. The Executing flags that the
 * command guards read are derived from whether that thread is alive. The worker changes bound
 * values only through Interaction.Dispatch and raises CanExecuteChanged itself at the start and
 * end of a run, while each printer status change re-raises every guard.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Input;
using ElreVel.Logging;
using ElreVel.UI.WPF.Command;
using ElreVel.UI.WPF.MVVM;
using PrinterLibrary;
using PrinterLibrary.Modules;
using PrintHub.Model.Wrappers;

namespace PrintHub.ViewModel
{
    public class RfidViewModel : ElreVel.UI.WPF.ViewModelBase
    {
        private class StubRfidModule : IRfidModule
        {
            public double AntennaPosition => 1.05;
            public double RelativeTagLocation => 0.7;

            public int GetFieldStrength()
            {
                return 12;
            }

            public bool MoveTag(double moveInches)
            {
                return true;
            }

            public bool MoveTagTo(double relativeLocation)
            {
                return true;
            }

            public bool MoveTagToRfidLocation()
            {
                return true;
            }

            public IEnumerable<HexString> ReadEpcTag(int attempts)
            {
                return new List<HexString>{HexString.FromEnglish("Hello")};
            }

            /// <summary>
            /// Ignores segment, offsets and attempts and returns the same single tag as ReadEpcTag.
            /// </summary>
            public IEnumerable<HexString> ReadTag(Segment segment, int startByte, int numberOfBytes, int attempts)
            {
                return ReadEpcTag(1);
            }

            public bool SetAntennaPosition(double inchOffset)
            {
               return true;
            }

            public bool SetFieldStrength(int strength)
            {
                return true;
            }

            public bool WriteEpcTag(HexString hexDataToWrite, int attempts)
            {
                return true;
            }

            /// <summary>
            /// Ignores segment, offsets and attempts and answers like WriteEpcTag.
            /// </summary>
            public bool WriteTag(Segment segment, HexString hexDataToWrite, int startByte, int numberOfBytes, int attempts)
            {
                return WriteEpcTag(hexDataToWrite, 1);
            }
        }

        /// <summary>
        /// Shared tracer instance, also passed to the RfidCalibration built in the second
        /// constructor.
        /// </summary>
        private ITrace Trace { get; } = TracerST.Instance;

        public  ICommand CalibrateCommand { get; }
        public ICommand ClearTestResultsCommand { get; }
        public ICommand OpenCalibrationDataCommand { get; }
        public ICommand StartReadWriteTestCommand { get; }
        public ICommand StopReadWriteTestCommand { get; }
        /// <summary>
        /// Holds the newest step first, because the read/write test inserts at index 0.
        /// </summary>
        public ObservableCollection<IReadWriteTestStep> ReadWriteSteps { get; } = new ObservableCollection<IReadWriteTestStep>();
        private IInteractionService Interaction { get; }

        public RfidViewModel()
        {
            // Uses a mock printer carrying the stub module; this constructor leaves the commands
            // and Interaction unset.
            CurrentPrinter = new PrinterLibrary.Mock.MockRX500("mock") { RfidModule = new StubRfidModule() };
            Calibration = new RfidCalibrationResultsWrapper();
            // Sample entries: a write whose read-back matches, which counts as a success, and a
            // failed write.
            ReadWriteSteps.Add(new WriteSuccess(HexString.FromEnglish("Hello"), HexString.FromEnglish("Hello")));
            ReadWriteSteps.Add(new WriteFail(HexString.FromEnglish("Goodbye")));
        }

        public RfidViewModel(IHaveRfid printer, IInteractionService interaction)
        {
            CurrentPrinter = printer;
            Interaction = interaction;

            // Calibration and the read/write test exclude each other, and both need the printer to
            // be Idle.
            CalibrateCommand = new RelayCommand(obj => StartCalibration(),
                (obj => !ReadTestExecuting && (CurrentPrinter.CurrentState == SystemStatus.Idle && !CalibrationExecuting)));

            StartReadWriteTestCommand = new RelayCommand(obj => StartReadTest(), 
                (obj => CurrentPrinter.CurrentState == SystemStatus.Idle && !ReadTestExecuting && !CalibrationExecuting));

            // Stop only sets a flag. The test loop checks it before each write.
            StopReadWriteTestCommand = new RelayCommand(obj => StopReadTest(), obj => ReadTestExecuting);

            // Clearing is blocked while a test runs, because the worker is still inserting steps.
            ClearTestResultsCommand = new RelayCommand(obj => ClearTestResults(),
                (obj => !ReadTestExecuting && ReadWriteSteps.Count > 0));

            // Results can be opened only once a calibration has produced a result and none is
            // running.
            OpenCalibrationDataCommand = new RelayCommand(obj => OpenCalibrationResultsWindow(),
                (obj => Calibration.CalibrationResult != null && !CalibrationExecuting));

            // Calibration gets the same printer and tracer. The subscription below keeps the
            // guards in step with printer state.
            Calibration = new RfidCalibrationResultsWrapper(new RfidCalibration(printer, Trace));
            CurrentPrinter.StatusChanged += CurrentPrinter_StatusChanged;
        }

        private RfidCalibrationResultsWrapper _calibration;
        public RfidCalibrationResultsWrapper Calibration
        {
            get { return _calibration; }
            set
            {
                _calibration = value;
                OnPropertyChanged(nameof(Calibration));
            }
        }

        /// <summary>
        /// A null or finished thread reads as false.
        /// </summary>
        public bool CalibrationExecuting => CalibrationThread?.IsAlive ?? false;

        public IHaveRfid CurrentPrinter { get; }

        private int? _fieldStrength;
        public int FieldStrength
        {
            // Queried lazily on first read and then cached; the setter replaces the cache.
            // Example: if the module returns 0 on all three tries, 0 is cached and the module is
            // not queried again on later reads.
            get { return _fieldStrength ?? (int)(_fieldStrength = GetFieldStrength()); }
            set
            {
                _fieldStrength = value;
                OnPropertyChanged(nameof(FieldStrength));
            }
        }

        /// <summary>
        /// Tries up to three times, sleeping 100 ms after each try, and stops at the first nonzero
        /// value. Exceptions are swallowed, so a module that always throws yields 0 after blocking
        /// the caller for about 300 ms.
        /// </summary>
        private int GetFieldStrength()
        {
            var fieldStrength = 0;
            for (var i = 0; i < 3; i++)
            {
                try
                {
                    fieldStrength = CurrentPrinter.RfidModule.GetFieldStrength();
                    Trace.Verbose($"FieldStrength = {fieldStrength}");
                }
                catch { /* Just a convenience value, ignore problems */ }
                if(fieldStrength != 0) break;
                Thread.Sleep(100);
            }
            return fieldStrength;
        }

        public bool ReadTestExecuting
        {
            get { return ReadTestThread?.IsAlive ?? false; }
        }

        public int ReadTestFailures
        {
            // A step fails when its write failed or its read-back differs from the written value.
            get { return ReadWriteSteps.Count(s => !s.TestSuccess); }
        }

        public int ReadTestSuccesses
        {
            get { return ReadWriteSteps.Count(s => s.TestSuccess); }
        }

        private string _actionText;
        public string ActionText
        {
            get { return _actionText; }
            set
            {
                _actionText = value;
                OnPropertyChanged(nameof(ActionText));
            }
        }

        /// <summary>
        /// Read from the module on every access; re-announced on each printer status change.
        /// </summary>
        public double RfidPosition => CurrentPrinter.RfidModule.AntennaPosition;

        private Thread CalibrationThread { get; set; }
        private Thread ReadTestThread { get; set; }
        /// <summary>
        /// Set from the UI by StopReadTest and read by the worker loop; StartReadTest resets it
        /// before each run.
        /// </summary>
        private bool StopTest { get; set; }


        /// <summary>
        /// Runs on CalibrationThread. A false result and an exception produce different end
        /// messages.
        /// </summary>
        private void Calibrate()
        {
            string endMessage;
            Interaction.Dispatch(() =>
            {
                ActionText = "Calibrating...";
            });

            try
            {
                // Raised here, once the thread is alive, so the guards read CalibrationExecuting
                // as true and disable both start commands.
                StartReadWriteTestCommand?.RaiseCanExecuteChanged();
                CalibrateCommand?.RaiseCanExecuteChanged();
                if (Calibration.Calibrate())
                {
                    endMessage = "Calibration Success";
                }
                else
                {
                    endMessage = "Calibration Failure";
                }
            }
            catch (Exception exception)
            {
                Trace.SendMessage(ExceptionMessage.Handled(exception, "Surprise exception in Calibration"));
                endMessage = "Calibration Failed";
            }

            // Refreshes the cached field strength through its setter so bindings update. The
            // up-to-300 ms retry runs inside this dispatched call.
            Interaction.Dispatch(() =>
            {
                ActionText = endMessage;
                FieldStrength = GetFieldStrength();
            });

            // The run is over once the thread is forgotten, so the guards now read it as ended.
            CalibrationThread = null;
            StartReadWriteTestCommand?.RaiseCanExecuteChanged();
            CalibrateCommand?.RaiseCanExecuteChanged();
            OpenCalibrationDataCommand?.RaiseCanExecuteChanged();
        }

        private void ClearTestResults()
        {
            ReadWriteSteps.Clear();
        }

        /// <summary>
        /// Two guards test for SystemStatus.Idle, so every guard is re-evaluated whenever the
        /// printer reports a status change.
        /// </summary>
        private void CurrentPrinter_StatusChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(RfidPosition));
            StartReadWriteTestCommand?.RaiseCanExecuteChanged();
            StopReadWriteTestCommand?.RaiseCanExecuteChanged();
            ClearTestResultsCommand?.RaiseCanExecuteChanged();
            CalibrateCommand?.RaiseCanExecuteChanged();
            OpenCalibrationDataCommand?.RaiseCanExecuteChanged();
        }

        private void OpenCalibrationResultsWindow()
        {
            Interaction.ShowViewModelAsWindow(Calibration);
        }

        /// <summary>
        /// Runs on ReadTestThread. It positions the tag, writes and reads back up to 100 values,
        /// then returns the tag to relative location 0.0.
        /// </summary>
        private void ReadTest()
        {
            // Drives both the loop bound and the text of each written value.
            var writeCount = 0;

            Trace.Info("Starting Rfid Read/Write Test");
            Interaction.Dispatch(() => { ActionText = "Starting test..."; });
            // Raised once the thread is alive, so Start and Clear disable and Stop enables.
            StartReadWriteTestCommand?.RaiseCanExecuteChanged();
            StopReadWriteTestCommand?.RaiseCanExecuteChanged();
            ClearTestResultsCommand?.RaiseCanExecuteChanged();

            Trace.Info("Move Tag to Rfid Position");
            // Aborts before any write if the tag cannot be positioned, or the printer does not
            // answer. This exit skips the finally block but ends the test for the guards.
            var moved = false;
            try
            {
                moved = CurrentPrinter.RfidModule.MoveTagToRfidLocation();
            }
            catch (ConnectionErrorException)
            { }
            if (!moved)
            {
                Trace.Warning("Failed to move tag to Rfid Position. Aborting Read/Write test.");
                Interaction.Dispatch(() => { ActionText = "Test failed"; });
                ReadTestThread = null;
                StartReadWriteTestCommand?.RaiseCanExecuteChanged();
                StopReadWriteTestCommand?.RaiseCanExecuteChanged();
                ClearTestResultsCommand?.RaiseCanExecuteChanged();
                return;
            }

            try
            {
                // Set before the loop and cleared in finally, so it is released after a stop,
                // after 100 writes, or after an exception.
                CurrentPrinter.BlockUpdateStatus = true;

                Trace.Info("Waiting for Rfid Printer Idle");
                var successCount = 0;
                var failCount = 0;
                // Ends after 100 writes (counter 0 to 99) or at the first check after StopTest is
                // set. A stop therefore waits for the current write, read and 500 ms pause to
                // finish.
                for (; !StopTest && writeCount < 100; writeCount++)
                {
                    var valueToWrite = HexString.FromEnglish($"Torlafen{writeCount}");
                    // Each value is built from the counter, for example "Torlafen7". If the module
                    // rejects its length, it is adjusted before writing.
                    if (!RfidModule.IsCharacterCountValid(valueToWrite))
                    {
                        valueToWrite = RfidModule.FixHexData(valueToWrite);
                    }

                    var writeSucceeded = false;
                    try
                    {
                        // One attempt per value; a connection error counts as a failed write.
                        writeSucceeded = CurrentPrinter.RfidModule.WriteEpcTag(valueToWrite, 1);
                    }
                    catch (ConnectionErrorException)
                    {
                        writeSucceeded = false;
                    }

                    if (writeSucceeded)
                    {
                        HexString valueRead = null;
                        try
                        {
                            // Only the first tag read is kept. An empty read or a connection error
                            // leaves null.
                            valueRead = CurrentPrinter.RfidModule.ReadEpcTag(1).FirstOrDefault();
                        }
                        catch (ConnectionErrorException)
                        { }
                        // Recorded as WriteSuccess even when the read-back differs; its
                        // TestSuccess then reports false, matching the fail tally.
                        Interaction.Dispatch(() => { ReadWriteSteps.Insert(0, new WriteSuccess(valueToWrite, valueRead)); });

                        if (valueRead == valueToWrite)
                            successCount++;
                        else
                            failCount++;
                    }
                    else
                    {
                        Interaction.Dispatch(() => { ReadWriteSteps.Insert(0, new WriteFail(valueToWrite)); });
                        failCount++;
                    }

                    Interaction.Dispatch(() => { ActionText = $"Pass: {successCount}  Fail: {failCount}"; });
                    // Half-second pause per write, so a full run of 100 writes takes at least 50
                    // seconds.
                    Thread.Sleep(500);
                }
            }
            catch (Exception exception)
            {
                // Any other exception ends the loop early. It is only logged, and ActionText keeps
                // the last tally.
                Trace.SendMessage(ExceptionMessage.Handled(exception,
                    "Read Write test encountered exception. Handling for log purposes."));
            }
            finally
            {
                Trace.Info("Read Write Test Complete. Moving tag back to zero");
                CurrentPrinter.BlockUpdateStatus = false;
                // Runs after every ending of the loop, including a stop or an exception.
                CurrentPrinter.RfidModule.MoveTagTo(0.0);
            }

            // The thread is still alive here, so it is forgotten first and the guards then read
            // the test as ended.
            ReadTestThread = null;
            StartReadWriteTestCommand?.RaiseCanExecuteChanged();
            StopReadWriteTestCommand?.RaiseCanExecuteChanged();
            ClearTestResultsCommand?.RaiseCanExecuteChanged();
        }

        private void StartCalibration()
        {
            // Background thread, so it does not keep the process alive. Calibrate raises the
            // guards itself once running.
            CalibrationThread = new Thread(Calibrate) { IsBackground = true };
            CalibrationThread.Start();
        }

        private void StartReadTest()
        {
            // Guards against a second concurrent run in addition to the command's CanExecute
            // check.
            if(ReadTestThread?.IsAlive ?? false) return;

            // Reset before the new thread starts, so an earlier stop request does not end this run
            // at once.
            StopTest = false;

            ReadTestThread = new Thread(ReadTest) { IsBackground = true };
            ReadTestThread.Start();
        }

        private void StopReadTest()
        {
            StopTest = true;
        }

        public override string ToString()
        {
            // Fixed display name.
            return "RFID";
        }
    }

}
