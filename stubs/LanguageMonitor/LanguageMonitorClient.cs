// STAND-IN: the printer driver's Language Monitor (another program, a C++ DLL in the Windows print
// spooler), not the real one. Like it, it connects to the hub's named pipe, sends one message line,
// reads the hub's reply and ends the session with LM_ClosePipe.
using System.IO.Pipes;
using System.Text;

namespace StandIns
{
    public static class LanguageMonitorClient
    {
        public const string PipeName = "TorlafenRfidController";

        /// <summary>
        /// Sends the line and returns the reply, or "" when the hub closes the pipe instead. After a
        /// reply it sends LM_ClosePipe, so the hub waits for the next session.
        /// </summary>
        public static string SendLine(string line, string pipeName = PipeName, int timeoutMilliseconds = 10000)
        {
            using (var pipe = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut))
            {
                pipe.Connect(timeoutMilliseconds);
                Write(pipe, line);
                var reply = new byte[256];
                var read = pipe.Read(reply, 0, reply.Length);
                if (read > 0)
                    Write(pipe, "LM_ClosePipe");
                return Encoding.UTF8.GetString(reply, 0, read);
            }
        }

        private static void Write(PipeStream pipe, string line)
        {
            var bytes = Encoding.UTF8.GetBytes(line + "\n");
            pipe.Write(bytes, 0, bytes.Length);
            pipe.Flush();
        }
    }
}
