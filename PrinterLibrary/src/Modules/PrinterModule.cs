namespace PrinterLibrary.Modules
{
    /// <summary>
    /// A part of a printer: reads the status record through its interface and sends the commands
    /// that interface builds on the printer's connection.
    /// </summary>
    public abstract class PrinterModule<TStatus>
    {
        protected PrinterModule(TStatus status, IPrinterConnection connection)
        {
            Status = status;
            Connection = connection;
        }

        protected IPrinterConnection Connection { get; }

        protected TStatus Status { get; }
    }
}
