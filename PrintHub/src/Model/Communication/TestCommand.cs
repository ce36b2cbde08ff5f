using System;

namespace PrintHub.Model.Communication
{
    /// <summary>
    /// Implementation of IServiceCommand that will return a valid response to LM in test mode
    /// </summary>
    public class TestCommand : IServiceCommand
    {
        /// <summary>
        /// The Message that the command will respond to
        /// </summary>
        public string Message
        {
            // Fixed text, unrelated to the message that produced this command.
            get { return "<TEST>"; }
        }

        /// <summary>
        /// The result of the execution
        /// </summary>
        public RfidResult ExecuteResult { get; private set; }

        /// <summary>
        /// Raised when the command executes
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Determines whether the command can execute
        /// </summary>
        /// <param name="parameter">Parameter for validating CanExecute()</param>
        /// <returns>True</returns>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Executes the test command
        /// </summary>
        /// <param name="parameter">Parameter for execution</param>
        public void Execute(object parameter)
        {
            // Always completes, so MessageLoop answers LM_Proceed. ExecuteResult already reads
            // RFID_Complete before this runs, since that is the zero value.
            ExecuteResult = RfidResult.RFID_Complete;
        }
    }
}
