namespace PrinterLibrary.Modules
{
    /// <summary>
    /// What the printer tells of itself: its serial number, and the factory reset.
    /// </summary>
    public class DeviceInfo : PrinterModule<IPrinterStatus>
    {
        public DeviceInfo(IPrinterStatus status, IPrinterConnection connection)
            : base(status, connection)
        {
        }

        public string GetDeviceSerialNumber()
        {
            return Status.Usb.TrimEnd('\0', ' ');
        }

        public bool ResetToFactoryDefaults()
        {
            return Connection.Send(Status.ResetFactoryDefaultCommand);
        }
    }
}
