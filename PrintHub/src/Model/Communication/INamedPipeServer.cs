using System.IO;

namespace PrintHub.Model.Communication
{
    /// <summary>
    /// An Interface for named pipe Connections
    /// </summary>
    public interface INamedPipeServer
    {
        /// <summary>
        /// Gets whether or not this named pipe is connected to the named Pipe client
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Gets a stream for the named pipe server
        /// </summary>
        Stream Stream { get; }

        /// <summary>
        /// Waits for a client to connect to this named pipe.
        /// </summary>
        void WaitForConnection();

        /// <summary>
        /// Disconnects all connections from the Named Pipe.
        /// </summary>
        void Disconnect();
    }
}
