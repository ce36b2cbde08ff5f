using ElreVel.Logging;
using System;
using System.IO;
using System.IO.Pipes;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;

namespace PrintHub.Model.Communication
{
    /// <summary>
    /// Serves as a connection for Language Monitor communication via named pipes
    /// </summary>
    public class LanguageMonitorConnection : ILangMonComm
    {
        /// <summary>
        /// Trace for logging
        /// </summary>
        private ITrace Trace { get; } = TracerST.Instance;

        /// <summary>
        /// Constructs a Language Monitor Connection object
        /// </summary>
        public LanguageMonitorConnection()
        {
            // If creation fails, the error is only logged and Server stays null. GetNextMessage
            // then returns null on every call, and SendResponse logs its failure.
            try
            {
                PipeSecurity security = new PipeSecurity();
                var sid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                // Any account may read and write the pipe. Only the current user gets full
                // control.
                var rule = new PipeAccessRule(sid, PipeAccessRights.ReadWrite | PipeAccessRights.Synchronize, AccessControlType.Allow);
                security.AddAccessRule(rule);
                var owner = WindowsIdentity.GetCurrent().User;
                if (owner != null)
                {
                    security.AddAccessRule(new PipeAccessRule(owner, PipeAccessRights.FullControl, AccessControlType.Allow));
                }
                // Only one server instance may exist under this name, so a second process creating
                // it fails here. The pipe uses message mode with 255-byte in and out buffers.
                Server = new NamedPipeServerWrapper(new NamedPipeServerStream(@"TorlafenRfidController", PipeDirection.InOut, 1, PipeTransmissionMode.Message, PipeOptions.None, 255, 255, security));
            }
            catch (Exception ex)
            {
                Trace.Error("LanguageMonitorConnection Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Constructs a Language Monitor Connection object
        /// </summary>
        public LanguageMonitorConnection(INamedPipeServer server)
        {
            Server = server;
        }

        /// <summary>
        /// The named pipe server to communicate with LM
        /// </summary>
        private INamedPipeServer Server { get; }

        /// <summary>
        /// Blocks and returns the next message received from the Language Monitor,
        /// waiting for the Language Monitor to connect to the named pipe first if needed.
        /// </summary>
        /// <returns>The message the Language Monitor sent</returns>
        public string GetNextMessage()
        {
            Trace.Verbose("-- GetNextMessage() --");
            if (Server == null)
            {
                // The pipe could not be created, so no message can come.
                return null;
            }

            if (!Server.IsConnected)
            {
                Trace.Info("Langmon is not connected, wait for connection.");
                // WaitForConnection throws if a client is already connected, which is why
                // IsConnected is checked first. After Disconnect, this waits for the Language
                // Monitor to reconnect.
                Server.WaitForConnection();
                Trace.Info("Connected Successfully.");
            }

            Trace.Info("Wait for next Langmon message.");
            // The reader is not disposed, because disposing a StreamReader also closes the pipe
            // stream beneath it.
            StreamReader reader = new StreamReader(Server.Stream);

            // Blocks until a full line arrives. Returns null once the client has closed its end.
            string message = reader.ReadLine();
            Trace.Info("Got Langmon Message: " + message);
            return message;
        }

        /// <summary>
        /// Sends a response to the language monitor
        /// </summary>
        /// <param name="response">The response to the langmon</param>
        public void SendResponse(string response)
        {
            Trace.Info("Send Response to Langmon = " + response);
            try
            {
                // No line terminator is appended. In message mode each Write goes out as one pipe
                // message.
                byte[] buffer = new UTF8Encoding().GetBytes(response);
                Server.Stream.Write(buffer, 0, buffer.Length);
                Server.Stream.Flush();
                Trace.Info("Response sent successfully.");
            }
            catch (Exception ex)
            {
                Trace.Error("SendResponse Exception: " + ex.Message + "\n");
            }
        }

        /// <summary>
        /// Disconnects from the named pipe 
        /// </summary>
        public void Disconnect()
        {
            Trace.Info("Closing the Langmon connection.");
            Server?.Disconnect();  
        }
    }
}
