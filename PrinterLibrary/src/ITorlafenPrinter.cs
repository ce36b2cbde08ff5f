/*
 * Declares what callers can do with a printer. They read status through module objects such as
 * Cartridge, Alignment and LabelFeed. They poll with UpdateStatus and the WaitForStatus family,
 * and StatusChanged gives notice of changes. They print through SpoolPrint or SendRawFile, run
 * maintenance such as aligning, cleaning and factory reset, and manage the USB serial number as an
 * int. IRX500Printer adds RFID positioning, commands and data transfer on top of the plain printer
 * contract.
 */
using PrinterLibrary.Modules;
using PrinterLibrary.Statistics;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using System;
using System.Drawing.Printing;

namespace PrinterLibrary
{
    public interface ITorlafenPrinter
    {
        event EventHandler StatusChanged;

        Alignment Alignment { get; }
        /// <summary>
        /// While set, UpdateStatus sends no status request.
        /// </summary>
        bool BlockUpdateStatus { get; set; }
        /// <summary>
        /// Most members that send to the device return a bool, so callers can branch on whether the
        /// send or action succeeded.
        /// </summary>
        bool CanSendCommands { get; }
        Cartridge Cartridge { get; }
        SystemStatus CurrentState { get; }
        DeviceInfo DeviceInfo { get; }
        string DriverName { get; }
        Version DriverVersion { get; }
        IList<PrinterError> ErrorList { get; }
        void SetQuality(PrinterSettings printerSettings, int quality);
        HC11Info HC11 { get; }
        LabelFeed LabelFeed { get; }
        bool LastStatusValid { get; }
        PrintQueueWrapper LocalQueue { get; }
        string PID { get; }
        string PrinterName { get; }
        PrinterStatistics Statistics { get; }
        string USBSerialNumber { get; }
        string VID { get; }
        
        bool AlignCartridge();
        bool CleanCartridge();
        int GenerateNewSerialNumber();
        bool GetIniValue(IniValue value);
        void SetIniValue(IniValue value, bool enabled);
        bool SendRfidFailPrint();
        bool ResetToFactoryDefaults();
        bool SendRawFile(string fileLocation, string jobName = "");
        bool SerialNumberInUse(int value);
        bool SetUsbSerialNumber(int value);
        void SpoolPrint(BitmapSource image, System.Drawing.Printing.PaperSize paperSize, string jobName, System.Drawing.RotateFlipType rotate);
        /// <summary>
        /// Same as the overload above, with an explicit copy count.
        /// </summary>
        void SpoolPrint(BitmapSource image, System.Drawing.Printing.PaperSize paperSize, string jobName, System.Drawing.RotateFlipType rotate, int copies);
        bool TestOffsets();
        void UpdateStatistics(PrinterStatistics mostRecent);
        bool UpdateStatus(bool fixEndian = true);
        bool USBSerialValueInRange(int value);
        /// <summary>
        /// The timeouts are in milliseconds, so the default of 5000 waits five seconds.
        /// </summary>
        bool WaitForStatus(double millisecondTimeout = 5000);
        /// <summary>
        /// SystemStatus is a flags enum, so waitFor can combine states, e.g. SystemStatus.Busy |
        /// SystemStatus.Printing.
        /// </summary>
        bool WaitForStatus(SystemStatus waitFor, double millisecondTimeout = 5000);
        Task<bool> WaitForStatusAsync(double millisecondTimeout = 5000);
        Task<bool> WaitForStatusAsync(SystemStatus waitFor, double millisecondTimeout = 5000);
    }

    public interface IRX500Printer : ILX500Printer, ITorlafenPrinter
    {
        bool SetRFIDOffset(short value);

        bool MoveToRFIDRead();

        void SendRFIDToPrinterQueue(string sData, byte bSegment);

        /// <summary>
        /// Tries the command up to retries times, waiting retryInterval between attempts, and
        /// returns the device reply through responseData.
        /// </summary>
        bool RFIDCmd(string cmd, string statusMarker, ref string responseData, uint retries, int retryInterval);

        string ReadRFIDData(string statusMarker, uint retries, int retryInterval);

        bool SendRFIDData(string sData);
    }
}

namespace PrinterLibrary.Status_Interfaces
{
    public interface IRfidStatus
    {
        bool ExampleRfidProperty { get; }
    }
}
