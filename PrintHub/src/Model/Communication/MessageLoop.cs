using System;
using System.Linq;
using System.Timers;
using ElreVel.Logging;
using ElreVel.UI.WPF.MVVM;
using PrinterLibrary;
using PrinterLibrary.Modules;

namespace PrintHub.Model.Communication
{
    /// <summary>
    /// This class handles receiving and responding to Language Monitor 
    /// requests, during a print job that has RFID tags  
    /// </summary>
    public class MessageLoop
    {
        /// <summary>
        /// Member names are sent to the Language Monitor as text through interpolation, so renaming
        /// one changes what it receives.
        /// </summary>
        public enum LangmonResponse
        {
            LM_Proceed,
            LM_Abort
        }

        /// <summary>
        /// Names go out as text through interpolation, so renaming a member changes what the
        /// Language Monitor receives.
        /// </summary>
        public enum PrintHubResponse
        {
            PH_Abort,
            PH_Retry
        }

        /// <summary>
        /// These are matched with Contains against the incoming message, so the names must appear
        /// in it verbatim.
        /// </summary>
        public enum LangmonMessage
        {
            LM_ClosePipe,
            LM_FeedPage
        }

        /// <summary>
        /// Gets the repeat timer for reading messages.
        /// </summary>
        private Timer MessageTimer { get; } = new Timer(1000);

        /// <summary>
        /// Trace
        /// </summary>
        private ITrace Trace { get; } = TracerST.Instance;

        /// <summary>
        /// Constructs a Spooler controller
        /// </summary>
        public MessageLoop(TorlafenPrinterCollection printers, IInteractionService interaction)
            : this(new LanguageMonitorConnection(), new CommandParser(printers), interaction)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="connection">The implementation of ILangMonConnection this object should listen to for messages</param>
        /// <param name="parser">The implementation of IMessageParser to use for converting string commands into implementation calls</param> 
        /// <param name="interaction">The visual representation of the Hub (the HubUI is the only implementation)</param>
        public MessageLoop(ILangMonComm connection, IParseCommands parser, IInteractionService interaction)
        {
            this.Parser = parser;
            // Only the interaction service is null-checked. The connection and parser are used
            // unchecked on the first message.
            this.Interaction = interaction ?? throw new ArgumentNullException(nameof(interaction));
            this.LangmonConnection = connection;
            this.MessageTimer.Elapsed += MessageTimer_Elapsed;
        }

        /// <summary>
        /// Gets the Interaction between the controller and the interface
        /// </summary>
        private IInteractionService Interaction { get; }

        /// <summary>
        /// The implementation of ILangMonConnection used to read messages and return responses 
        /// </summary>
        private ILangMonComm LangmonConnection { get; }

        /// <summary>
        /// The implementation of IParseCommands to use for executing read messages
        /// </summary>
        private IParseCommands Parser { get; }

        /// <summary>
        /// Parses a string element of an array that represents <identifier>=value, stripping out the identifier and equals sign
        /// </summary>
        /// <param name="identifier">The identifier item to look for</param>
        /// <param name="delimitedMessage">The delimited array of status strings containing the value being looked up</param>
        /// <returns>The value of the found element</returns>
        public static string ParseValueString(string identifier, string[] delimitedMessage)
        {
            // Same rules as CommandParser.ParseValueString. It takes the first element containing
            // the identifier, returns null when there is none, and throws FormatException unless
            // there is exactly one '='.
            string paramString = delimitedMessage.FirstOrDefault(s => s.Contains(identifier));
            if (paramString == null)
            {
                return null;
            }
            int equalCount = paramString.Count(c => c == '=');
            if (equalCount != 1)
            {
                throw new FormatException("Must have exactly one equals sign");
            }
            return paramString.Substring(paramString.IndexOf('=') + 1);
        }
        /// <summary>
        /// Gets the next message from the ILangCommConnection and sends a response to the LangMon
        /// </summary>
        public void HandleNextCommand()
        {
            // BLocking call (This creates the illusion of a synchronous request/response pattern))
            string message = LangmonConnection.GetNextMessage();
            // Null arrives when the pipe is missing or the client has closed its end. No response
            // is sent in that case.
            if (string.IsNullOrEmpty(message))
            {
                return;
            }

            // Checked before LM_FeedPage, so a message containing both markers only closes the
            // pipe. Nothing is sent back, and the next call waits for a fresh connection.
            bool langMonEnd = message.Contains($"{LangmonMessage.LM_ClosePipe}");
            if (langMonEnd)
            {
                LangmonConnection.Disconnect();
                return;
            }

            bool feedNow = message.Contains($"{LangmonMessage.LM_FeedPage}");
            if (feedNow)
            {
                Trace.Info("RFID-only job.  Langmon needs us to feed to next label");

                //Let's parse the message and find the proper printer
                string[] commands = message.Split(',');
                // The feed path looks the printer up through PrinterManager rather than the
                // parser's collection. It sends no response, and its exceptions leave this method
                // without one.
                string printerName = ParseValueString("Printer", commands);
                if (printerName == null)
                {
                    throw new FormatException("Printer name is a required parameter.");
                }
                // Matches the name exactly and case-sensitively, across all printers and not only
                // RFID-capable ones.
                ITorlafenPrinter printer = PrinterManager.Instance.GetAllPrinters().FirstOrDefault(p => p.PrinterName == printerName);
                if (printer == null)
                {
                    throw new InvalidOperationException($"No Rfid Printer of name {printerName} not found.");
                }

                printer.LabelFeed.FeedPaper();
                Trace.Info("RFID-only job. Feed command sent");
                return;
            }

            // Loops until the tag is written or the user declines. Each pass parses the message
            // again, so the printer lookup sees any refreshed printer list.
            bool loopCommand = true;
            bool success = false;
            while (!success && loopCommand)
            {
                try
                {
                    IServiceCommand command = Parser.ParseCommandFromMessage(message);
                    command.Execute(null);
                    if (command.ExecuteResult == RfidResult.RFID_Complete)
                    {
                        success = true;
                        loopCommand = false;
                        continue;
                    }
                    // A null printer skips both the fail print and the queue cancel in
                    // AskForRetry.
                    loopCommand = this.HandleRfidResult(command.ExecuteResult, (command as RfidServiceCommand)?.Printer);
                }
                catch (InvalidOperationException)
                {
                    // Printer wasn't found (Maybe a job just finished and the UI hasn't refreshed fast enough);
                    Trace.Info("Printer wasn't found after refreshing list. Failed command.");
                    success = false;
                    // A missing printer leads to a retry prompt instead of an abort.
                    loopCommand = this.HandleRfidResult(RfidResult.RFID_NoPrinterFound, null);
                    continue;
                }
                catch (FormatException ex)
                {
                    // A badly formed message, including an int.Parse failure, aborts without
                    // asking the user.
                    IMessage msg = ExceptionMessage.Handled(ex, "Message sent was not in the correct format to parse. Cancelling operation");
                    Trace.SendMessage(msg, TraceLevel.Warning);
                    success = false;
                    loopCommand = false;
                    continue;
                }
                catch (Exception ex)
                {
                    // Any other exception, including Enum.Parse errors or printer failures, aborts
                    // without a prompt.
                    IMessage msg = ExceptionMessage.Handled(ex, "Something went wrong. Cancelling operation");
                    Trace.SendMessage(msg, TraceLevel.Error);
                    success = false;
                    loopCommand = false;
                    continue;
                }
            }

            if (success)
            {
                Trace.Info("RFID Completed successfully");
                // Each RFID exchange ends with exactly one of these two responses.
                LangmonConnection.SendResponse($"{LangmonResponse.LM_Proceed}");
            }
            else
            {
                LangmonConnection.SendResponse($"{PrintHubResponse.PH_Abort}");
            }
        }

        /// <summary>
        /// Gets whether or not this object is running
        /// </summary>
        public bool IsRunning { get; private set; }

        /// <summary>
        /// Starts the controller
        /// </summary>
        public void Start()
        {
            this.IsRunning = true;
            // The first tick comes one second after Start.
            this.MessageTimer.Start();
        }

        /// <summary>
        /// Stops the controller
        /// </summary>
        public void Stop()
        {
            this.IsRunning = false;
            this.MessageTimer.Stop();
        }
        /// <summary>
        /// Yes sends the fail print first; No cancels all jobs in the printer's local queue. Both
        /// actions need a non-null printer. shouldRetry starts true and stays true if the
        /// dispatched delegate never assigns it.
        /// </summary>
        private bool AskForRetry(string message, ITorlafenPrinter printer)
        {
            bool shouldRetry = true;
            Interaction.Dispatch(() => { shouldRetry = Interaction.ShowQuestionBox("RFID Error", message); });
            Trace.Info($"User choice: {shouldRetry}");
            if (shouldRetry)
            {
                if (printer != null)
                {
                    Trace.Info("Sending 'X' Print before retrying");
                    Interaction.Dispatch(() => { printer.SendRfidFailPrint(); });
                }
            }
            else
            {
                Trace.Info("Tell print queue to abort.");
                if (printer != null)
                {
                    printer.LocalQueue.CancelAllJobs();
                }
            }
            return shouldRetry;
        }

        /// <summary>
        /// Returns true to retry. A missing printer or a printer error passes no printer, so
        /// neither sends a fail print nor cancels jobs. An exception here returns false, which
        /// aborts.
        /// </summary>
        private bool HandleRfidResult(RfidResult result, ITorlafenPrinter printer)
        {
            try
            {
                Trace.Info($"{nameof(HandleRfidResult)}: {result}");
                switch (result)
                {
                    case RfidResult.RFID_Complete:
                        return false;
                    case RfidResult.RFID_NoPrinterFound:
                        return AskForRetry("\nNo RFID printer found.  Retry?\nClick Yes to retry.\nClick No to abort.", null);
                    case RfidResult.RFID_WaitingOnError:
                        return AskForRetry("\nWaiting for printer to have stock loaded with no errors.  Retry?\nClick Yes to retry.\nClick No to abort.", null);
                    case RfidResult.RFID_NoTagFound:
                        return AskForRetry("\nNo RFID tag was found.  Retry on next label?\nClick Yes to retry.\nClick No to abort.", printer);
                    case RfidResult.RFID_WriteError:
                    default:
                        return AskForRetry("\nFailed to write RFID tag.  Retry on next label?\nClick Yes to retry.\nClick No to abort.", printer);
                }
            }
            catch (Exception x)
            {
                Trace.Error("HandleRfidResult exception: " + x.Message);
            }
            Trace.Info("HandleRfidResult returning");
            return false;
        }

        /// <summary>
        /// Handles the Tick event of the timer.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Timers.ElapsedEventArgs"/> instance containing the event data.</param>
        private void MessageTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The timer is stopped first so a tick cannot fire again while HandleNextCommand
            // blocks on the pipe or a dialog for longer than the one-second interval.
            this.MessageTimer.Stop();
            try
            {
                this.HandleNextCommand();
            }
            finally
            {
                // A failed message does not end the loop; a loop stopped meanwhile stays stopped.
                if (this.IsRunning)
                {
                    this.MessageTimer.Start();
                }
            }
        }
    }
}
