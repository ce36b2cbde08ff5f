namespace PrintHub.Model.Communication
{
    /// <summary>
    /// Interface for handling communications between print hub and a LangMonitor
    /// </summary>
    public interface ILangMonComm
    {
        /// <summary>
        /// Gets the next message received from the C++ Language Monitor Layer
        /// </summary>
        /// <returns>One Message sent from the Language Monitor</returns>
        string GetNextMessage();

        /// <summary>
        /// Send a response for the latest message read to the Language Monitor.
        /// </summary>
        /// <param name="response">The response to send to the Language Monitor</param>
        void SendResponse(string response);

        /// <summary>
        /// Allws the LM to be reset to the default state without sending any information
        /// </summary>
        void Disconnect();
    }
}
