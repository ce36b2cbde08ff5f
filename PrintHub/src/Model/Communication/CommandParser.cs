using ElreVel.Logging;
using PrinterLibrary;
using PrinterLibrary.Modules;
using System;
using System.Linq;

namespace PrintHub.Model.Communication
{
    /// <summary>
    /// Parses a string message into the command it represends and returns the result
    /// </summary>
    public class CommandParser : IParseCommands
    {
        /// <summary>
        /// Constructs a CommandParser with a collection of printers to use
        /// </summary>
        /// <param name="printers">The collection of printers for this parser to process commands with </param>
        public CommandParser(TorlafenPrinterCollection printers)
        {
            // The collection is not checked for null; both UpdatePrinters and RFID parsing use it
            // directly.
            this.AvailablePrinters = printers;
        }

        /// <summary>
        /// The collection of printers this parser is using to process commands
        /// </summary>
        public TorlafenPrinterCollection AvailablePrinters { get; }

        /// <summary>
        /// Updates the printer list for this parser's internal collection
        /// </summary>
        public void UpdatePrinters(TorlafenPrinterCollection recentCollection)
        {
            // Refreshes the existing collection in place. The property has no setter, so the
            // reference never changes after construction.
            this.AvailablePrinters.RefreshList(recentCollection);
        }

        /// <summary>
        /// Parses a string element of an array that represents <identifier>=value, stripping out the identifier and equals sign
        /// </summary>
        /// <param name="identifier">The identifier item to look for</param>
        /// <param name="delimitedMessage">The delimited array of status strings containing the value being looked up</param>
        /// <returns>The value of the found element</returns>
        public static string ParseValueString(string identifier, string[] delimitedMessage)
        {
            // Takes the first element that contains the identifier anywhere, so "Printer" also
            // matches an element such as "PrinterX=1". Returns null when no element matches.
            string paramString = delimitedMessage.FirstOrDefault(s => s.Contains(identifier));
            if (paramString == null)
            {
                return null;
            }
            // Example: "StartByte=4" yields "4", "HexData=" yields an empty string, and "a=b=c"
            // throws.
            int equalCount = paramString.Count(c => c == '=');
            if (equalCount != 1)
            {
                throw new FormatException("Must have exactly one equals sign");
            }
            return paramString.Substring(paramString.IndexOf('=') + 1);
        }

        /// <summary>
        /// Parses a string and returns the command implementation that correlates to the message
        /// </summary>
        /// <param name="message">the message to parse</param>
        /// <returns>A IServiceCommand that can be executed accordingly</returns>
        public IServiceCommand ParseCommandFromMessage(string message)
        {
            // Any message without "<RFID>" gets a TestCommand. That command reports completion, so
            // the Language Monitor is answered with LM_Proceed.
            if (message.Contains("<RFID>"))
            {
                return ParseRfidCommand(message);
            }
            return new TestCommand();
        }
        private IServiceCommand ParseRfidCommand(string message)
        {
            string[] commands = message.Split(',');
            string printerName = ParseValueString("Printer", commands);
            if (printerName == null)
            {
                throw new FormatException("Printer name is a required parameter.");
            }
            // Matches the name exactly and case-sensitively, among RFID-capable printers only.
            // MessageLoop turns the InvalidOperationException below into a retry prompt.
            IHaveRfid printer = AvailablePrinters.OfType<IHaveRfid>().FirstOrDefault(p => p.PrinterName == printerName);
            if (printer == null)
            {
                throw new InvalidOperationException($"No Rfid Printer of name {printerName} not found.");
            }
            string hexString = ParseValueString("HexData", commands);
            if (hexString == null)
            {
                throw new FormatException("HexData is a required parameter");
            }
            string segmentStr = ParseValueString("Segment", commands);
            // Missing optional fields default to the Data segment, start byte 0 and -1 bytes.
            // Enum.Parse throws ArgumentException on an unknown name, and MessageLoop aborts on
            // that without a prompt.
            Segment segment = (segmentStr == null) ? Segment.Data : (Segment)Enum.Parse(typeof(Segment), segmentStr); 
            string startByteStr = ParseValueString("StartByte", commands);
            int startByte = (startByteStr == null) ? 0 : int.Parse(startByteStr);
            string numByteStr = ParseValueString("RfidBytes", commands);
            int numRfidBytes = (numByteStr == null) ? -1 : int.Parse(numByteStr);
            return new RfidServiceCommand(printer, hexString, startByte, numRfidBytes, segment);
        }
    }
}
