/*
 * Wraps winspool and kernel32 calls to list installed printers with their drivers, locate driver
 * files and versions, spool raw bytes or images, and edit driver-private DEVMODE bytes.
 * InstalledPrinter holds the name and driver pairs that the listing returns. SendRawJob and
 * Request both open a printer handle, pass it to WriteDocument, and close it in finally. Request
 * writes its command as a raw document named CommandDocumentName, then polls ReadPrinter on the
 * same handle for the answer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Media.Imaging;

namespace PrinterLibrary
{
    /// <summary>
    /// An installed printer as the spooler lists it.
    /// </summary>
    public class InstalledPrinter
    {
        public InstalledPrinter(string printerName, string driverName)
        {
            PrinterName = printerName;
            DriverName = driverName;
        }

        public string DriverName { get; }
        public string PrinterName { get; }
    }

    /// <summary>
    /// The one class that calls the Windows spooler: installed printers, driver files, raw jobs
    /// and the bidirectional channel to a printer.
    /// </summary>
    public static class WindowsPrinterBridge
    {
        /// <summary>
        /// GetInstalledPrinters combines these EnumPrinters flags to list local printers and
        /// printers connected from other machines.
        /// </summary>
        private const int PRINTER_ENUM_LOCAL = 0x2;
        private const int PRINTER_ENUM_CONNECTIONS = 0x4;

        /// <summary>
        /// The name of the raw documents that carry the hub's own status requests and commands.
        /// </summary>
        public const string CommandDocumentName = "PrintHub command";

        /// <summary>
        /// DOCINFO is a class, so it is marshaled as the pointer StartDocPrinter expects. Its field
        /// order matches the Win32 DOC_INFO_1 layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class DOCINFO
        {
            public string pDocName;
            public string pOutputFile;
            public string pDataType;
        }

        /// <summary>
        /// The fields mirror the Win32 PRINTER_INFO_2 layout. Reordering or dropping a field would
        /// shift every later field and change the record size used as the stride when reading the
        /// buffer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct PRINTER_INFO_2
        {
            public string pServerName, pPrinterName, pShareName, pPortName, pDriverName, pComment, pLocation;
            public IntPtr pDevMode;
            public string pSepFile, pPrintProcessor, pDatatype, pParameters;
            public IntPtr pSecurityDescriptor;
            public uint Attributes, Priority, DefaultPriority, StartTime, UntilTime, Status, cJobs, AveragePPM;
        }

        [DllImport("winspool.drv", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool EnumPrinters(int flags, string name, int level, IntPtr buffer, int size, out int needed, out int returned);

        [DllImport("winspool.drv", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool OpenPrinter(string printerName, out IntPtr printer, IntPtr defaults);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool ClosePrinter(IntPtr printer);

        [DllImport("winspool.drv", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int StartDocPrinter(IntPtr printer, int level, [In] DOCINFO docInfo);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool EndDocPrinter(IntPtr printer);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool StartPagePrinter(IntPtr printer);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool EndPagePrinter(IntPtr printer);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool WritePrinter(IntPtr printer, byte[] buffer, int count, out int written);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool ReadPrinter(IntPtr printer, byte[] buffer, int count, out int read);

        [DllImport("winspool.drv", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool GetPrinterDriverDirectory(string server, string environment, int level, StringBuilder directory, int size, out int needed);

        [DllImport("kernel32.dll")]
        private static extern IntPtr GlobalLock(IntPtr handle);

        [DllImport("kernel32.dll")]
        private static extern bool GlobalUnlock(IntPtr handle);

        [DllImport("kernel32.dll")]
        private static extern IntPtr GlobalFree(IntPtr handle);

        /// <summary>
        /// The local and connected printers with their driver names.
        /// </summary>
        public static IEnumerable<InstalledPrinter> GetInstalledPrinters()
        {
            const int flags = PRINTER_ENUM_LOCAL | PRINTER_ENUM_CONNECTIONS;
            // This first call has no buffer and only reports the bytes needed, so its failure
            // result is ignored.
            EnumPrinters(flags, null, 2, IntPtr.Zero, 0, out var needed, out _);
            var buffer = Marshal.AllocHGlobal(needed);
            try
            {
                if (!EnumPrinters(flags, null, 2, buffer, needed, out needed, out var returned))
                    throw new Win32Exception(Marshal.GetLastWin32Error());

                var printers = new List<InstalledPrinter>();
                // The records sit back to back at this fixed size. The strings they point to lie
                // elsewhere in the same buffer.
                var size = Marshal.SizeOf(typeof(PRINTER_INFO_2));
                for (var i = 0; i < returned; i++)
                {
                    // PtrToStructure copies the strings into managed strings, so the list stays
                    // valid after the buffer is freed.
                    var info = (PRINTER_INFO_2)Marshal.PtrToStructure(buffer + i * size, typeof(PRINTER_INFO_2));
                    printers.Add(new InstalledPrinter(info.pPrinterName, info.pDriverName));
                }
                return printers;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// The folder that holds the installed printer driver files: the "3" subfolder of the
        /// spooler's driver directory.
        /// </summary>
        public static string DriverDirectory
        {
            get
            {
                var directory = new StringBuilder(260);
                // The size is given in bytes, two per UTF-16 character, so 260 characters is 520
                // bytes.
                if (!GetPrinterDriverDirectory(null, null, 1, directory, directory.Capacity * 2, out _))
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                return Path.Combine(directory.ToString(), "3");
            }
        }

        /// <summary>
        /// The file version of a driver file, such as "1.2.0.0".
        /// </summary>
        public static string GetPrinterDriverVersion(string driverFile)
        {
            // Path.Combine returns driverFile unchanged when it is already a rooted path.
            var version = FileVersionInfo.GetVersionInfo(Path.Combine(DriverDirectory, driverFile));
            return $"{version.FileMajorPart}.{version.FileMinorPart}.{version.FileBuildPart}.{version.FilePrivatePart}";
        }

        /// <summary>
        /// Spools data as a raw job.
        /// </summary>
        public static bool SendRawJob(string printerName, byte[] data, string jobName)
        {
            // A printer that cannot be opened gives false instead of an exception.
            if (!OpenPrinter(printerName, out var printer, IntPtr.Zero))
                return false;
            try
            {
                return WriteDocument(printer, data, jobName);
            }
            finally
            {
                ClosePrinter(printer);
            }
        }

        /// <summary>
        /// Writes a command on the printer's bidirectional channel and reads its answer. Returns
        /// null when the printer cannot be reached or, with maxReplyLength above 0, does not
        /// answer within about a second.
        /// </summary>
        public static byte[] Request(string printerName, byte[] command, int maxReplyLength)
        {
            if (!OpenPrinter(printerName, out var printer, IntPtr.Zero))
                return null;
            try
            {
                if (!WriteDocument(printer, command, CommandDocumentName))
                    return null;
                // A zero length means no answer is expected. The empty array is not null, so
                // PrinterConnection.Send counts it as success.
                if (maxReplyLength == 0)
                    return new byte[0];

                var reply = new byte[maxReplyLength];
                // The loop tries up to 10 reads 100 ms apart, about one second in all. A read of 0
                // bytes counts as no answer yet.
                for (var attempt = 0; attempt < 10; attempt++)
                {
                    if (ReadPrinter(printer, reply, reply.Length, out var read) && read > 0)
                    {
                        // The reply is trimmed to the bytes actually read. For example, with
                        // maxReplyLength 64 and 12 bytes read, the result is a 12-byte array.
                        Array.Resize(ref reply, read);
                        return reply;
                    }
                    Thread.Sleep(100);
                }
                return null;
            }
            finally
            {
                ClosePrinter(printer);
            }
        }

        /// <summary>
        /// Prints an image through the printer's driver.
        /// </summary>
        public static void SpoolImage(string printerName, BitmapSource image, PaperSize paperSize, string jobName, RotateFlipType rotate, int copies)
        {
            // The WPF image is encoded to PNG in memory so that System.Drawing can load it. The
            // stream stays open around the Bitmap because a GDI+ bitmap made from a stream needs
            // that stream while it is in use.
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(image));
            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                using (var bitmap = new Bitmap(stream))
                using (var document = new PrintDocument())
                {
                    bitmap.RotateFlip(rotate);
                    document.DocumentName = jobName;
                    document.PrinterSettings.PrinterName = printerName;
                    document.PrinterSettings.Copies = (short)copies;
                    document.DefaultPageSettings.PaperSize = paperSize;
                    document.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);
                    // Each page draws the rotated bitmap stretched over the whole page, with zero
                    // margins. HasMorePages false makes it a single page, which Copies repeats.
                    document.PrintPage += (sender, args) =>
                    {
                        args.Graphics.DrawImage(bitmap, args.PageBounds);
                        args.HasMorePages = false;
                    };
                    // Print runs the PrintPage handler before it returns, so the bitmap and stream
                    // are disposed only after printing.
                    document.Print();
                }
            }
        }

        /// <summary>
        /// Writes one byte of the driver's private settings, which follow the public DEVMODE.
        /// </summary>
        public static void SetDriverSetting(PrinterSettings printerSettings, int offset, byte value)
        {
            // GetHdevmode returns a new global copy of the DEVMODE that the caller owns, so it is
            // freed in finally.
            var handle = printerSettings.GetHdevmode();
            try
            {
                var devMode = GlobalLock(handle);
                // In the Unicode DEVMODE layout, byte 68 holds the size of the public part, and
                // the driver's data starts right after it. For example, with a public size of 220
                // and an offset of 5, byte 225 is written.
                var publicSize = Marshal.ReadInt16(devMode, 68);
                Marshal.WriteByte(devMode, publicSize + offset, value);
                GlobalUnlock(handle);
                // SetHdevmode copies the edited block back into the settings. It runs after the
                // unlock.
                printerSettings.SetHdevmode(handle);
            }
            finally
            {
                GlobalFree(handle);
            }
        }

        private static bool WriteDocument(IntPtr printer, byte[] data, string jobName)
        {
            // StartDocPrinter returns 0 on failure. The RAW data type passes the bytes to the
            // printer unchanged.
            if (StartDocPrinter(printer, 1, new DOCINFO { pDocName = jobName, pDataType = "RAW" }) == 0)
                return false;
            try
            {
                StartPagePrinter(printer);
                // The result is true only when the call succeeds and every byte was written, so a
                // partial write gives false.
                var ok = WritePrinter(printer, data, data.Length, out var written) && written == data.Length;
                EndPagePrinter(printer);
                return ok;
            }
            finally
            {
                // Because this runs in finally, a document that was started is ended even when the
                // write fails or throws.
                EndDocPrinter(printer);
            }
        }
    }
}
