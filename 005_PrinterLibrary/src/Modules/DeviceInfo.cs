using System.IO;

namespace PrinterLibrary.Modules
{
    /// <summary>
    /// What the printer tells of itself: model, OEM, counters and serial number.
    /// </summary>
    public class DeviceInfo : PrinterModule<IPrinterStatus>
    {
        public DeviceInfo(IPrinterStatus status, IPrinterConnection connection)
            : base(status, connection)
        {
        }

        public byte AmbientTemperature => Status.AmbientTemperature;
        public byte ModelNumber => Status.ModelNumber;
        public byte OEM => Status.OEM;
        public int RecordNumber => Status.RecordNumber;
        public uint TotalPrints => ((IDeviceInfoStatus)Status).TotalPrints;

        public string GetDeviceSerialNumber()
        {
            return Status.Usb.TrimEnd('\0', ' ');
        }

        public bool ResetToFactoryDefaults()
        {
            return Connection.Send(Status.ResetFactoryDefaultCommand);
        }

        public void WriteStatusData(TextWriter writer)
        {
            Status.WriteStatusData(writer);
        }
    }
}
