using System;
using System.IO;
using System.IO.Pipes;

namespace PrintHub.Model.Communication
{
    /// <summary>
    /// Wraps a named pipe server to allow for thread hardened calls with the Language Monitor
    /// </summary>
    public class NamedPipeServerWrapper : INamedPipeServer
    {
        /// <summary>
        /// Constructs a named pipe wrapper based upon a backing stream
        /// </summary>
        /// <param name="server">backing stream</param>
        public NamedPipeServerWrapper(NamedPipeServerStream server)
        {
            // A null stream is rejected here, so every member can use BackingStream without
            // checks.
            BackingStream = server ?? throw new ArgumentNullException(nameof(server));
        }

        /// <summary>
        /// Backing stream
        /// </summary>
        public NamedPipeServerStream BackingStream { get; }

        /// <summary>
        /// Determines if this connection is connected
        /// </summary>
        public bool IsConnected => BackingStream.IsConnected;

        /// <summary>
        /// Returns the pipe itself, so reads and writes go straight to it.
        /// </summary>
        public Stream Stream => BackingStream;

        /// <summary>
        /// Waits for a new connection to the backing stream
        /// </summary>
        public void WaitForConnection()
        {
            BackingStream.WaitForConnection();
        }

        /// <summary>
        /// Disconnects the backing stream
        /// </summary>
        public void Disconnect()
        {
            // Drops the current client. The same instance can then wait for a new connection.
            BackingStream.Disconnect();
        }
    }
}
