using System.IO;

namespace PrinterLibrary.Modules
{
    /// <summary>
    /// What the printer tells of itself: model, OEM, counters and serial number.
    /// </summary>
    public class DeviceInfo
    {
        private readonly IPrinterStatus _status;
        private readonly IPrinterConnection _connection;

        public DeviceInfo(IPrinterStatus status, IPrinterConnection connection)
        {
            _status = status;
            _connection = connection;
        }

        public byte AmbientTemperature => _status.AmbientTemperature;
        public byte ModelNumber => _status.ModelNumber;
        public byte OEM => _status.OEM;
        public int RecordNumber => _status.RecordNumber;
        public uint TotalPrints => ((IDeviceInfoStatus)_status).TotalPrints;

        public string GetDeviceSerialNumber()
        {
            return _status.Usb.TrimEnd('\0', ' ');
        }

        public bool ResetToFactoryDefaults()
        {
            return _connection.Send(_status.ResetFactoryDefaultCommand);
        }

        public void WriteStatusData(TextWriter writer)
        {
            _status.WriteStatusData(writer);
        }
    }
}
