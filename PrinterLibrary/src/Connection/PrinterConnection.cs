namespace PrinterLibrary
{
    /// <summary>
    /// The connection to an installed printer through the Windows spooler.
    /// </summary>
    public class PrinterConnection : IPrinterConnection
    {
        public PrinterConnection(string printerName)
        {
            PrinterName = printerName;
        }

        public string PrinterName { get; }

        public bool Send(byte[] command)
        {
            return WindowsPrinterBridge.Request(PrinterName, command, 0) != null;
        }

        public byte[] Request(byte[] command, int maxReplyLength)
        {
            return WindowsPrinterBridge.Request(PrinterName, command, maxReplyLength);
        }

        public bool SendRawJob(byte[] data, string jobName)
        {
            return WindowsPrinterBridge.SendRawJob(PrinterName, data, jobName);
        }

        /// <summary>
        /// Builds a system page write from the model's system page command: byte 3 is the page
        /// offset, byte 4 the value's size and the value follows, high byte first.
        /// </summary>
        public static byte[] SetSystemPageValue(byte[] systemPageCommand, byte offset, byte value)
        {
            var command = (byte[])systemPageCommand.Clone();
            command[3] = offset;
            command[4] = 1;
            command[5] = value;
            return command;
        }

        public static byte[] SetSystemPageValue(byte[] systemPageCommand, byte offset, short value)
        {
            var command = (byte[])systemPageCommand.Clone();
            command[3] = offset;
            command[4] = 2;
            command[5] = (byte)(value >> 8);
            command[6] = (byte)value;
            return command;
        }
    }
}
