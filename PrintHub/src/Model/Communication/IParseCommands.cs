using PrinterLibrary;

namespace PrintHub.Model.Communication
{
    /// <summary>
    /// Interface for parsing message strings into commands for printers
    /// </summary>
    public interface IParseCommands
    {
        /// <summary>
        /// Updates the printer list that this parser is using to parse messages
        /// </summary>
        /// <param name="printers">updated collection of printers</param>
        void UpdatePrinters(TorlafenPrinterCollection printers);

        /// <summary>
        /// Converts a string message into an implementation of IServiceCommand with its properties populated
        /// </summary>
        /// <param name="message"> message sent from LM</param>
        /// <returns>The populated command ready to execute</returns>
        IServiceCommand ParseCommandFromMessage(string message);
    }
}
