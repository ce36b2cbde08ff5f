namespace PrinterLibrary
{
    /// <summary>
    /// The channel to one printer: commands, requests that expect an answer, and raw print jobs.
    /// </summary>
    public interface IPrinterConnection
    {
        /// <summary>
        /// Sends a command that has no answer.
        /// </summary>
        bool Send(byte[] command);

        /// <summary>
        /// Sends a command and returns the printer's answer of at most maxReplyLength bytes, or
        /// null when the printer does not answer.
        /// </summary>
        byte[] Request(byte[] command, int maxReplyLength);

        /// <summary>
        /// Spools a raw print job.
        /// </summary>
        bool SendRawJob(byte[] data, string jobName);
    }
}
