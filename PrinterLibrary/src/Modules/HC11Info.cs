using System;
using System.Globalization;

namespace PrinterLibrary.Modules
{
    /// <summary>
    /// The main controller's firmware.
    /// </summary>
    public class HC11Info : PrinterModule<IHC11Status>
    {
        public HC11Info(IHC11Status status, IPrinterConnection connection)
            : base(status, connection)
        {
        }

        /// <summary>
        /// The firmware date, or DateTime.MinValue when the record holds none.
        /// </summary>
        public DateTime FirmwareDate => DateTime.TryParse(Status.FirmwareDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date : DateTime.MinValue;

        /// <summary>
        /// The four version characters: "3.05" as written, or "0305" as major and minor pairs.
        /// </summary>
        public Version FirmwareVersion
        {
            get
            {
                var text = Status.FirmwareVersion;
                if (Version.TryParse(text, out var version)) return version;
                if (text.Length == 4 && int.TryParse(text.Substring(0, 2), out var major) && int.TryParse(text.Substring(2, 2), out var minor))
                    return new Version(major, minor);
                return new Version(0, 0);
            }
        }

        public int PgaVersion => Status.PgaVersion;
    }
}
