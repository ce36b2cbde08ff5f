using System.Windows.Input;

namespace PrintHub.Model.Communication
{
    /// <summary>
    /// Enum for all results of the execution of a service command
    /// </summary>
    public enum RfidResult
    {
        /// <summary>
        /// RFID_Complete is the zero value, so an ExecuteResult that was never assigned reads as
        /// complete. MessageLoop retries or aborts on every other value.
        /// </summary>
        RFID_Complete,
        RFID_NoPrinterFound,
        RFID_WaitingOnError,
        RFID_NoTagFound,
        RFID_WriteError
    }

    /// <summary>
    /// Command that executes as a response to an incoming message from the LM 
    /// </summary>
    public interface IServiceCommand : ICommand
    {
        /// <summary>
        /// Message sent that this command processes
        /// </summary>
        string Message { get; }
        /// <summary>
        /// The result of this commands execution
        /// </summary>
        RfidResult ExecuteResult { get; }
    }
}
