/*
 * Models the part of a Torlafen label printer that is common to every model: status polling,
 * driver settings, serial numbers and maintenance jobs. The constructor builds the modules around
 * the model's shared InternalStatus record and Connection, then polls once before creating the
 * statistics. UpdateStatus, under a lock, requests a status record, has InternalStatus parse it,
 * sets PrinterOffline and LastStatusValid, clears model caches and raises StatusChanged. The
 * WaitFor helpers call UpdateStatus every 100 ms until a condition holds. Maintenance actions send
 * print files embedded in the assembly as raw jobs, and boolean settings are kept as key=0/1 lines
 * in the driver's ini file.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using ElreVel.Logging;
using PrinterLibrary.Modules;
using PrinterLibrary.Statistics;

namespace PrinterLibrary
{
    /// <summary>
    /// Values kept in the printer driver's ini file.
    /// </summary>
    public enum IniValue
    {
        /// <summary>
        /// The member's name is the ini key, because GetIniValue and SetIniValue match and write
        /// lines of the form value + "=", so renaming it changes the key looked for in the file.
        /// </summary>
        RfidEncodingEnabled
    }

    /// <summary>
    /// Base of every printer model: polls the status record through the connection, hands it to the
    /// model's parser and exposes it through the modules.
    /// </summary>
    public abstract class TorlafenPrinter : ITorlafenPrinter
    {
        /// <summary>
        /// Serial numbers travel as three-digit text ("D3"), so 999 is the largest that fits; 7 is
        /// sent as "007".
        /// </summary>
        private const int HighestUsbSerialNumber = 999;
        /// <summary>
        /// One generator is shared by every printer instance, and GenerateNewSerialNumber locks it
        /// because System.Random is not thread safe.
        /// </summary>
        private static readonly Random Random = new Random();
        /// <summary>
        /// Serialises UpdateStatus, so one record's request, parse and ResetCaches finish before
        /// another request starts.
        /// </summary>
        private readonly object _statusLock = new object();
        private readonly ITrace _trace = TracerST.Instance;
        private PrintQueueWrapper _localQueue;

        /// <summary>
        /// The modules are created first because they take InternalStatus and Connection;
        /// Statistics comes after the first UpdateStatus so it starts from a parsed record.
        /// </summary>
        protected TorlafenPrinter(string printerName, IPrinterConnection connection)
        {
            PrinterName = printerName;
            Connection = connection;
            Alignment = new Alignment(InternalStatus, Connection);
            Cartridge = new Cartridge(InternalStatus, Connection, DefaultCartridge);
            DeviceInfo = new DeviceInfo(InternalStatus, Connection);
            HC11 = new HC11Info(InternalStatus, Connection);
            LabelFeed = new LabelFeed(InternalStatus, Connection);
            // The first poll gives the counters that the statistics count from.
            UpdateStatus();
            Statistics = new PrinterStatistics(InternalStatus, this);
            // Cartridge was created before Statistics existed, so it receives it here; until this
            // line its Statistics is unset.
            Cartridge.Statistics = Statistics;
        }

        public event EventHandler StatusChanged;

        public Alignment Alignment { get; }

        /// <summary>
        /// While set, UpdateStatus leaves the printer alone, so a long command sequence is not
        /// interrupted by status requests.
        /// </summary>
        public bool BlockUpdateStatus { get; set; }

        /// <summary>
        /// After a failed or rejected poll LastStatusValid is false, so this gives false even if
        /// CurrentState still reports Idle from an older record.
        /// </summary>
        public bool CanSendCommands => LastStatusValid && (CurrentState == SystemStatus.Idle || CurrentState == SystemStatus.Paused);

        public Cartridge Cartridge { get; }

        public virtual string CodeName => GetType().Name;

        public abstract SystemStatus CurrentState { get; }

        public DeviceInfo DeviceInfo { get; }

        public virtual DriverInfo Driver => new DriverInfo(DriverName, null);

        public abstract string DriverName { get; }

        public abstract Version DriverVersion { get; }

        public abstract IList<PrinterError> ErrorList { get; }

        public bool HasErrors => ErrorList.Count > 0;

        public HC11Info HC11 { get; }

        public LabelFeed LabelFeed { get; }

        public bool LastStatusValid { get; private set; }

        /// <summary>
        /// The spooler's queue, opened the first time it is asked for.
        /// </summary>
        public PrintQueueWrapper LocalQueue => _localQueue ?? (_localQueue = new PrintQueueWrapper(PrinterName));

        public abstract string PID { get; }

        public string PrinterName { get; }

        /// <summary>
        /// True when the last status request got no answer at all.
        /// </summary>
        public bool PrinterOffline { get; private set; }

        public PrinterStatistics Statistics { get; }

        /// <summary>
        /// Asks DeviceInfo on every read, and SerialNumberInUse compares this value with other
        /// printers' serial numbers.
        /// </summary>
        public string USBSerialNumber => DeviceInfo.GetDeviceSerialNumber();

        public virtual string VID => RegistryId.FromVendor(Vendor.Torlafen).ToString();

        protected abstract string AlignCartridgePrnFile { get; }

        protected abstract string CleanCartridgePrnFile { get; }

        protected IPrinterConnection Connection { get; }

        protected abstract ICartridgeValue DefaultCartridge { get; }

        protected abstract int QualityOffset { get; }

        protected abstract string RejectPrintPrnFile { get; }

        protected abstract string TestOffsetPrnFile { get; }

        internal abstract IPrinterStatus InternalStatus { get; }

        /// <summary>
        /// The manager that found this printer, whose printers a USB serial number must differ
        /// from.
        /// </summary>
        internal IManagePrinters Manager { get; set; } = PrinterManager.Instance;

        public bool AlignCartridge()
        {
            return SendEmbeddedPrn(AlignCartridgePrnFile);
        }

        public bool CleanCartridge()
        {
            return SendEmbeddedPrn(CleanCartridgePrnFile);
        }

        /// <summary>
        /// A random number in range that no other installed printer of this model uses.
        /// </summary>
        public int GenerateNewSerialNumber()
        {
            // Next's upper bound is exclusive, so draws fall in 1..999; 0 passes
            // USBSerialValueInRange but is never generated. The loop draws again until
            // SerialNumberInUse is false.
            int value;
            do
            {
                lock (Random)
                    value = Random.Next(1, HighestUsbSerialNumber + 1);
            } while (SerialNumberInUse(value));
            return value;
        }

        /// <summary>
        /// Reads a value from the driver's ini file; a missing file or key reads as false.
        /// </summary>
        public bool GetIniValue(IniValue value)
        {
            // The prefix match is case-sensitive and allows no space before '=':
            // "RfidEncodingEnabled= TRUE " trims to "TRUE" and reads true, while "2" reads false.
            var line = ReadIniLines().FirstOrDefault(l => l.StartsWith(value + "="));
            // When no line matches, line is null, text becomes null and the comparison below gives
            // false.
            var text = line?.Substring(value.ToString().Length + 1).Trim();
            return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
        }

        public void SetIniValue(IniValue value, bool enabled)
        {
            // Drops every line for this key and appends one new line at the end, keeping the other
            // lines in order, then rewrites the whole file; a missing file is created.
            var lines = ReadIniLines().Where(l => !l.StartsWith(value + "=")).ToList();
            lines.Add($"{value}={(enabled ? 1 : 0)}");
            File.WriteAllLines(IniFilePath, lines);
        }

        public bool ResetToFactoryDefaults()
        {
            return DeviceInfo.ResetToFactoryDefaults();
        }

        public bool SendRawFile(string fileLocation, string jobName = "")
        {
            // With the default empty job name the file's name is used, so "C:\jobs\label.prn"
            // spools as "label.prn".
            return Connection.SendRawJob(File.ReadAllBytes(fileLocation), jobName == "" ? Path.GetFileName(fileLocation) : jobName);
        }

        /// <summary>
        /// Prints the reject mark ('X') over a label whose RFID tag could not be written.
        /// </summary>
        public bool SendRfidFailPrint()
        {
            return SendEmbeddedPrn(RejectPrintPrnFile);
        }

        /// <summary>
        /// Another installed printer of the same model already answers to this number.
        /// </summary>
        public bool SerialNumberInUse(int value)
        {
            // Formats the number the same way the device reports it, e.g. 5 as "005".
            var serial = value.ToString("D3");
            // Only a different printer counts: same object and same name are excluded, and it must
            // have the same PID.
            return Manager.GetAllPrinters()
                .Any(p => p != this && p.PrinterName != PrinterName && p.PID == PID && p.USBSerialNumber == serial);
        }

        public void SetQuality(PrinterSettings printerSettings, int quality)
        {
            // The byte cast is unchecked, so quality above 255 wraps (256 becomes 0).
            WindowsPrinterBridge.SetDriverSetting(printerSettings, QualityOffset, (byte)quality);
        }

        public bool SetUsbSerialNumber(int value)
        {
            // Rejects before anything is sent, so nothing reaches the device for a number that is
            // out of range or already taken.
            if (!USBSerialValueInRange(value) || SerialNumberInUse(value))
                return false;
            return Connection.Send(InternalStatus.SetUsbSerialNumberCommand(value.ToString("D3")));
        }

        public void SpoolPrint(BitmapSource image, PaperSize paperSize, string jobName, System.Drawing.RotateFlipType rotate)
        {
            SpoolPrint(image, paperSize, jobName, rotate, 1);
        }

        public void SpoolPrint(BitmapSource image, PaperSize paperSize, string jobName, System.Drawing.RotateFlipType rotate, int copies)
        {
            WindowsPrinterBridge.SpoolImage(PrinterName, image, paperSize, jobName, rotate, copies);
        }

        public bool TestOffsets()
        {
            return SendEmbeddedPrn(TestOffsetPrnFile);
        }

        /// <summary>
        /// Takes over the statistics saved from an earlier run of the program.
        /// </summary>
        public void UpdateStatistics(PrinterStatistics mostRecent)
        {
            // Null means nothing was saved, and the fresh statistics stay as they are.
            if (mostRecent == null) return;
            Statistics.ResetCountFrom = mostRecent.ResetCountFrom;
            Statistics.EdgeScanSkipCount = mostRecent.EdgeScanSkipCount;
            Statistics.UserCartridgeCost = mostRecent.UserCartridgeCost;
            // The saved jobs are given to AddJob in the reverse of their order in SavedJobs.
            foreach (var job in mostRecent.SavedJobs.Reverse())
                Statistics.AddJob(job);
        }

        public bool UpdateStatus(bool fixEndian = true)
        {
            // While blocked, no request is made and StatusChanged is not raised; callers get the
            // validity of the last real poll.
            if (BlockUpdateStatus) return LastStatusValid;

            lock (_statusLock)
            {
                byte[] reply = null;
                try
                {
                    // InternalStatus.Size is passed as the longest reply to accept.
                    reply = Connection.Request(InternalStatus.RequestStatusCommand(0x00), InternalStatus.Size);
                }
                catch (Exception e)
                {
                    // A failed request is only logged; reply stays null and the printer is treated
                    // as offline below.
                    _trace.SendMessage(ExceptionMessage.Handled(e, $"{PrinterName}: status request failed."), TraceLevel.Warning);
                }

                // An empty reply also counts as offline.
                PrinterOffline = reply == null || reply.Length == 0;
                // Cleared before parsing, so a rejected record leaves the status invalid.
                LastStatusValid = false;
                if (!PrinterOffline)
                {
                    try
                    {
                        InternalStatus.ParseStatus(reply, reply.Length, fixEndian);
                        LastStatusValid = true;
                    }
                    catch (InvalidStatusException e)
                    {
                        _trace.SendMessage(ExceptionMessage.Handled(e, $"{PrinterName}: status record rejected."), TraceLevel.Warning);
                    }
                }
                // Runs after every poll, including offline and rejected ones, so derived values
                // never outlive the record they came from.
                ResetCaches();
            }
            // Raised outside the lock after every unblocked poll, valid or not, so handlers can
            // call UpdateStatus again without deadlock.
            StatusChanged?.Invoke(this, EventArgs.Empty);
            return LastStatusValid;
        }

        public bool USBSerialValueInRange(int value)
        {
            return value >= 0 && value <= HighestUsbSerialNumber;
        }

        public bool WaitForStatus(double millisecondTimeout = 5000)
        {
            // Returns at the first valid poll within the timeout.
            return WaitFor(() => true, millisecondTimeout);
        }

        public bool WaitForStatus(SystemStatus waitFor, double millisecondTimeout = 5000)
        {
            // Tests bit flags: waiting for Idle | Paused succeeds on either state, and a waitFor
            // of 0 never matches.
            return WaitFor(() => (CurrentState & waitFor) != 0, millisecondTimeout);
        }

        public Task<bool> WaitForStatusAsync(double millisecondTimeout = 5000)
        {
            // Runs the blocking polling loop on the thread pool.
            return Task.Run(() => WaitForStatus(millisecondTimeout));
        }

        public Task<bool> WaitForStatusAsync(SystemStatus waitFor, double millisecondTimeout = 5000)
        {
            return Task.Run(() => WaitForStatus(waitFor, millisecondTimeout));
        }

        public override string ToString()
        {
            return PrinterName;
        }

        /// <summary>
        /// Clears whatever a model derives from the status, after each new record.
        /// </summary>
        protected virtual void ResetCaches()
        {
        }

        /// <summary>
        /// Maps a record onto a struct by layout; a short record leaves the rest zero.
        /// </summary>
        protected static T BytesToStruct<T>(byte[] bytes) where T : struct
        {
            // The buffer has the struct's size. A 100-byte reply for a 176-byte struct leaves the
            // last 76 bytes zero, and a longer reply is cut to fit.
            var buffer = new byte[Marshal.SizeOf(typeof(T))];
            Array.Copy(bytes, buffer, Math.Min(bytes.Length, buffer.Length));
            // The buffer is pinned so its address stays fixed while PtrToStructure reads it; the
            // finally block releases the pin even if the read fails.
            var handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            try
            {
                return (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
            }
            finally
            {
                handle.Free();
            }
        }

        private string IniFilePath => Path.Combine(WindowsPrinterBridge.DriverDirectory, Driver.IniFile);

        private IEnumerable<string> ReadIniLines()
        {
            // A missing file reads as no lines, so every key is absent.
            return File.Exists(IniFilePath) ? File.ReadAllLines(IniFilePath) : new string[0];
        }

        private bool SendEmbeddedPrn(string resourceName)
        {
            // A resource name that is not in the assembly gives a null stream, and CopyTo then
            // throws.
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
            using (var bytes = new MemoryStream())
            {
                stream.CopyTo(bytes);
                // The job name is the part before the last dot:
                // "PrinterLibrary.Resources.Align.prn" becomes "Align". A name without a dot
                // leaves nothing after Skip(1), and First throws.
                return Connection.SendRawJob(bytes.ToArray(), resourceName.Split('.').Reverse().Skip(1).First());
            }
        }

        private bool WaitFor(Func<bool> condition, double millisecondTimeout)
        {
            // Polls at least once, even with a timeout of 0. The condition is checked only after a
            // valid poll, and each poll raises StatusChanged.
            var end = DateTime.Now.AddMilliseconds(millisecondTimeout);
            do
            {
                if (UpdateStatus() && condition()) return true;
                // With BlockUpdateStatus set, every pass reuses the last validity and a
                // CurrentState that no longer changes, so the wait runs until the deadline unless
                // the condition already holds.
                Thread.Sleep(100);
            } while (DateTime.Now < end);
            return false;
        }
    }
}
