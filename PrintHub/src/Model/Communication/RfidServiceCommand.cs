using ElreVel.Logging;
using PrinterLibrary;
using PrinterLibrary.Modules;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace PrintHub.Model.Communication
{
    /// <summary>
    /// Io command for an rfid printer
    /// </summary>
    public class RfidServiceCommand : IServiceCommand
    {
        private ITrace Trace { get; } = TracerST.Instance;
        /// <summary>
        /// Constructs the command container
        /// </summary>
        /// <param name="printer">Printer model for the selected printer</param>
        /// <param name="hexData">Data to be encoded into the rfid tag</param>
        /// <param name="startByte">The starting byte to write Rfid data</param> 
        /// <param name="numberRfidBytes">The number of Rfid Bytes in the data to be encoded into the rfid tag, -1 as the default </param>
        /// <param name="segment">Data or Program segment of the tag for this command</param>
        public RfidServiceCommand(IHaveRfid printer, string hexData, int startByte, int numberRfidBytes, Segment segment)
        {
            this.Printer = printer;
            this.HexData = hexData;
            this.StartByte = startByte;
            this.NumberRfidBytes = numberRfidBytes;
            this.Segment = segment;
        }

        /// <summary>
        /// Printer that this command targets
        /// </summary>
        public IHaveRfid Printer { get; }

        /// <summary>
        /// The hexData to be encoded
        /// </summary>
        public string HexData { get; }
        /// <summary>
        /// Not used by rfid commands
        /// </summary>
        public string Message { get; }

        /// <summary>
        /// Number of RFID bytes to read/write
        /// </summary>
        public int NumberRfidBytes
        {
            get; 
        }
        /// <summary>
        /// Rfid Tag Segment (Data or Program) to build the Epc memory bank from.
        /// </summary>
        public Segment Segment { get; }

        /// <summary>
        /// Rfid Memory Bank Start Byte
        /// </summary>
        public int StartByte
        {
            get; 
        }
        /// <summary>
        /// Notifies the user interface that this command changed its execution state
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Determines whether this command can execute
        /// </summary>
        /// <param name="parameter">Not used</param>
        /// <returns>True if this command can execute in its current form </returns>
        public bool CanExecute(object parameter)
        {
            // Reports false only while Execute is running.
            return !IsExecuting;
        }

        /// <summary>
        /// Result of executing the command
        /// </summary>
        public RfidResult ExecuteResult { get; private set; }

        public bool IsExecuting { get; private set; }

        /// <summary>
        /// Writes the tag and reads it back to confirm the written data
        /// </summary>
        private bool WriteTagWithVerification()
        {
            Trace.Verbose("WriteTagWithVerification called.");
            // Data with an invalid character count is replaced by RfidModule.FixHexData. The
            // readback below is compared with that replaced value, not with HexData.
            HexString tagData = HexString.FromRawHex(this.HexData);
            if (!RfidModule.IsCharacterCountValid(tagData))
            {
                tagData = RfidModule.FixHexData(tagData);
            }

            // Retry count passed to WriteTag. A false return ends in RFID_WriteError with no
            // readback.
            const int numRetries = 7;
            if (!this.Printer.RfidModule.WriteTag(this.Segment, tagData, this.StartByte, this.NumberRfidBytes, numRetries))
            {
                Trace.Warning("Could not write tag.");
                return false;
            }

            Trace.Info("Write reported success. Read back data to confirm success.");

            const int numReadTries = 3;
            try
            {
                // Only the first tag read is compared, and any mismatch counts as a write failure.
                // RfidException and ConnectionErrorException also count as failure. Other
                // exceptions propagate to MessageLoop, which aborts.
                object result = Printer.RfidModule.ReadTag(Segment, StartByte, NumberRfidBytes, numReadTries).FirstOrDefault();
                if (tagData != result)
                {
                    Trace.Warning($"Tag read did not contain the intended data = {tagData}");
                    return false;
                }
                Trace.Info($"Tag data confirmed. Write Successful.");
            }
            catch (RfidException ex)
            {
                Trace.SendMessage(ExceptionMessage.Handled(ex, "Could not read tag."), TraceLevel.Warning);
                return false;
            }

            catch (ConnectionErrorException ex)
            {
                Trace.SendMessage(ExceptionMessage.Handled(ex, "Could not read tag."), TraceLevel.Warning);
                return false;
            }
            return true;
        }

        private bool WaitForIdle(int timeout)
        {
            Trace.Verbose("WaitForIdle started");
            // Blocks the calling thread until the printer reports Idle or the timeout in
            // milliseconds passes. A faulted task makes Wait throw AggregateException.
            Task<bool> waitTask = Printer.WaitForStatusAsync(SystemStatus.Idle, timeout);
            waitTask.ConfigureAwait(false);
            waitTask.Wait();

            if (!waitTask.Result)
            {
                Trace.Warning($"Printer did not go idle within timeout = {timeout} milliseconds");
                return false;
            }

            Trace.Verbose("WaitForIdle completed");
            return true;
        }

        public void Execute(object parameter)
        {
            // Errors are checked before any label moves, so a printer already in error reports
            // RFID_WaitingOnError instead of feeding stock.
            this.IsExecuting = true;
            if (HasErrors())
            {
                this.ExecuteResult = RfidResult.RFID_WaitingOnError;
            }
            else if (!MoveToRfid())
            {
                // After a failed move, any errors that appeared meanwhile mean the printer needs
                // attention. With no errors, the label had no usable tag.
                if (!HasErrors())
                {
                    this.ExecuteResult = RfidResult.RFID_NoTagFound;
                }
                else
                {
                    this.ExecuteResult = RfidResult.RFID_WaitingOnError;
                }
            }
            else
            {
                // Writing starts only after exactly one tag has been found at the RFID location.
                this.ExecuteResult = WriteTagWithVerification() ? RfidResult.RFID_Complete : RfidResult.RFID_WriteError;
            }
            Trace.Info($"ExecuteResult: {this.ExecuteResult}");
            this.IsExecuting = false;
        }

        private bool MoveToRfid()
        {
            // Allows up to 30 s for the printer to go idle before the move, then 5 s for the move
            // to finish.
            const int timeout = 30 * 1000;
            if (!WaitForIdle(timeout))
            {
                return false;
            }

            Trace.Info("Move tag to Rfid Location.");
            if (!Printer.RfidModule.MoveTagToRfidLocation())
            {
                return false;
            }

            if (!WaitForIdle(5 * 1000))
            {
                return false;
            }

            try
            {
                Trace.Info("Check rfid location for tag.");
                const int numTries = 3;
                var readResult = Printer.RfidModule.ReadEpcTag(numTries);
                // Zero tags and several tags both fail, because the write needs exactly one tag in
                // the field.
                if (readResult.Count() == 1)
                {
                    Trace.Verbose("Found tag for next Write");
                    return true;
                }
                else
                {
                    Trace.Error($"{readResult.Count()} tags found for next Write");
                    return false;
                }
            }
            catch (ConnectionErrorException)
            {
                Trace.Error("Error encountered moving tag to Rfid.");
                return false;
            }
        }

        private bool HasErrors()
        {
            Trace.Verbose("HasErrors?");
            // Any entry in ErrorList counts as an error.
            if (Printer.ErrorList.Count() != 0)
            {
                Trace.Verbose("HasErrors - printer has errors");
                return true;
            }      
            Trace.Verbose("HasErrors - 0 errors");
            return false;
        }
    }
}
