using System;

namespace PrinterLibrary.Modules
{
    /// <summary>
    /// The interface chip's firmware; its version word holds the major part in the high byte.
    /// </summary>
    public class STM32Info : PrinterModule<ISTM32Status>
    {
        public STM32Info(ISTM32Status status, IPrinterConnection connection)
            : base(status, connection)
        {
        }

        public Version FirmwareVersion => new Version(Status.STM32Version >> 8, Status.STM32Version & 0xFF);
    }
}
