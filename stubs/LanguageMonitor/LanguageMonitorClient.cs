// STAND-IN: the printer driver's Language Monitor (another program, a C++ DLL in the Windows print
// spooler), not the real one. Like it, it connects to the hub's named pipe, sends one message line
// and reads the hub's reply.
using System.IO.Pipes;
using System.Text;

namespace StandIns
{
    public static class LanguageMonitorClient
    {
        public const string PipeName = "TorlafenRfidController";

        /// <summary>
        /// Sends the line and returns the reply, or "" when the hub closes the pipe instead.
        /// </summary>
        public static string SendLine(string line, string pipeName = PipeName, int timeoutMilliseconds = 10000)
        {
            using (var pipe = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut))
            {
                pipe.Connect(timeoutMilliseconds);
                var bytes = Encoding.UTF8.GetBytes(line + "\n");
                pipe.Write(bytes, 0, bytes.Length);
                pipe.Flush();
                var reply = new byte[256];
                var read = pipe.Read(reply, 0, reply.Length);
                return Encoding.UTF8.GetString(reply, 0, read);
            }
        }
    }
}
