/*
 * Stands in for a printer in designers and previews. It reports Idle, a valid last status and
 * fixed identity values, and its command methods return false or do nothing. Its cartridge,
 * statistics and label feed modules read mock status records and are given a null connection, so
 * they only report the mock values. Subclasses supply the driver name, PID and PGA version.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using PrinterLibrary.Modules;
using PrinterLibrary.Statistics;

namespace PrinterLibrary.Mock
{
    /// <summary>
    /// A printer for designers and previews: an idle printer with fixed values that sends nothing.
    /// </summary>
    public abstract class MockTorlafenPrinter : ITorlafenPrinter
    {
        protected MockTorlafenPrinter(string printerName)
        {
            PrinterName = printerName;
            Cartridge = new Cartridge(new MockInkJetStatus(), null, new JunoCartridge());
            // Statistics gets this printer as its owner along with the mock record.
            Statistics = new PrinterStatistics(new MockStatisticStatus(), this);
            LabelFeed = new LabelFeed(new MockLabelFeedStatus(), null);
        }

        public event EventHandler StatusChanged;

        public Alignment Alignment => null;
        public bool BlockUpdateStatus { get; set; }
        public bool CanSendCommands => false;
        public Cartridge Cartridge { get; }
        public SystemStatus CurrentState => SystemStatus.Idle;
        public DeviceInfo DeviceInfo => null;
        public abstract string DriverName { get; set; }
        public Version DriverVersion => new Version(1, 0);
        public IList<PrinterError> ErrorList { get; } = new List<PrinterError>();
        public HC11Info HC11 => null;
        public LabelFeed LabelFeed { get; }
        public bool LastStatusValid => true;
        public PrintQueueWrapper LocalQueue => null;
        public abstract int PgaVersion { get; set; }
        public abstract string PID { get; set; }
        public string PrinterName { get; }
        public PrinterStatistics Statistics { get; }
        public string USBSerialNumber => "001";
        public string VID => Vendor.Torlafen.ToString();

        public bool AlignCartridge() => false;
        public bool CleanCartridge() => false;
        /// <summary>
        /// Returns 2, which SerialNumberInUse reports as free, since only 1 counts as used.
        /// </summary>
        public int GenerateNewSerialNumber() => 2;
        public bool GetIniValue(IniValue value) => false;
        public void SetIniValue(IniValue value, bool enabled) { }
        public bool ResetToFactoryDefaults() => false;
        public bool SendRawFile(string fileLocation, string jobName = "") => false;
        public bool SendRfidFailPrint() => false;
        public bool SerialNumberInUse(int value) => value == 1;
        public void SetQuality(PrinterSettings printerSettings, int quality) { }
        public bool SetUsbSerialNumber(int value) => false;
        public void SpoolPrint(BitmapSource image, PaperSize paperSize, string jobName, System.Drawing.RotateFlipType rotate) { }
        public void SpoolPrint(BitmapSource image, PaperSize paperSize, string jobName, System.Drawing.RotateFlipType rotate, int copies) { }
        public bool TestOffsets() => false;
        public void UpdateStatistics(PrinterStatistics mostRecent) { }

        public bool UpdateStatus(bool fixEndian = true)
        {
            // Nothing is read from a device; each call raises StatusChanged once and reports
            // success.
            StatusChanged?.Invoke(this, EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// Bounds are inclusive, so 0 through 999 pass and 1000 fails; the fixed "001" serial lies
        /// inside this range.
        /// </summary>
        public bool USBSerialValueInRange(int value) => value >= 0 && value <= 999;
        public bool WaitForStatus(double millisecondTimeout = 5000) => true;
        /// <summary>
        /// The wait is a flag test against the fixed Idle state. A mask that includes Idle gives
        /// true, and one without it gives false, with no waiting in either case.
        /// </summary>
        public bool WaitForStatus(SystemStatus waitFor, double millisecondTimeout = 5000) => (waitFor & SystemStatus.Idle) != 0;
        public Task<bool> WaitForStatusAsync(double millisecondTimeout = 5000) => Task.FromResult(true);
        /// <summary>
        /// Both async forms finish at once with the same answer as the synchronous checks.
        /// </summary>
        public Task<bool> WaitForStatusAsync(SystemStatus waitFor, double millisecondTimeout = 5000) => Task.FromResult(WaitForStatus(waitFor));
    }
}
