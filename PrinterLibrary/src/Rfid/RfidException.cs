using System;

namespace PrinterLibrary
{
    /// <summary>
    /// The RFID encoder answered, but refused the command.
    /// </summary>
    public class RfidException : Exception
    {
        public RfidException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The printer did not answer a command.
    /// </summary>
    public class ConnectionErrorException : Exception
    {
        public ConnectionErrorException(string message) : base(message)
        {
        }
    }
}
