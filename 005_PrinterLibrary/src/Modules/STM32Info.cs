using System;

namespace PrinterLibrary.Modules
{
    /// <summary>
    /// The interface chip's firmware; its version word holds the major part in the high byte.
    /// </summary>
    public class STM32Info
    {
        private readonly ISTM32Status _status;
        private readonly IPrinterConnection _connection;

        public STM32Info(ISTM32Status status, IPrinterConnection connection)
        {
            _status = status;
            _connection = connection;
        }

        public Version FirmwareVersion => new Version(_status.STM32Version >> 8, _status.STM32Version & 0xFF);
    }
}
