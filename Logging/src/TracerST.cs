using System;
using System.Diagnostics;
using System.IO;

namespace ElreVel.Logging
{
    /// <summary>
    /// A thread-safe tracer that has automatic flushing turned on.
    /// SINGLETON
    /// </summary>
    public class TracerST : ITrace
    {
        private TracerST()
        {
            // Set up nothing to start with here, main app/class will do the work of setting up the Trace
            // That is what we call Build-Late
        }

        /// <summary>
        /// Created once at type load; nothing is logged until SetupTraceSource runs.
        /// </summary>
        public static TracerST Instance { get; } = new TracerST();

        private TraceSource _trace;

        public bool IsSetup { get; private set; }

        /// <summary>
        /// Log an error message
        /// </summary>
        /// <param name="sMsg"></param>
        public void LogError(string sMsg)
        {
            // Note could also just make TraceData a string for simplicity
            if (_trace != null)
            {
                // Every entry uses id 1, so the level is the only thing that tells entries apart.
                _trace.TraceEvent(TraceEventType.Error, 1, sMsg);
                // Flushed after each entry so the file is current even if the process ends
                // abruptly.
                _trace.Flush();
            }
        }

        /// <summary>
        /// Log an exception
        /// </summary>
        /// <param name="ex">Exception data</param>
        /// <param name="fShowDialog">Display exception message in a dialog box.</param>
        public void LogException(Exception ex, bool fShowDialog)
        {
            // Note could also just make TraceData a string for simplicity
            if (_trace != null)
            {
                // ex must not be null here, since its members are read without a check.
                string sException = "EXCEPTION OCCURRED " +
                                    $"{Environment.NewLine}Message: {ex.Message}" +
                                    $"{Environment.NewLine}Type: {ex.GetType().FullName}" +
                                    $"{Environment.NewLine}StackTrace: {ex.StackTrace}";

                _trace.TraceEvent(TraceEventType.Critical, 1, sException);
                _trace.Flush();
            }
        }

        /// <summary>
        /// Log information message
        /// </summary>
        /// <param name="sMsg">message</param>
        public void LogInfo(string sMsg)
        {
            // Note could also just make TraceData a string for simplicity
            if (_trace != null)
            {
                _trace.TraceEvent(TraceEventType.Information, 1, sMsg);
                _trace.Flush();
            }
        }

        /// <summary>
        /// Log an informational message
        /// </summary>
        /// <param name="sMsg">message</param>
        public void LogMsg(string sMsg)
        {
            // Note could also just make TraceData a string for simplicity
            if (_trace != null)
            {
                // Identical to LogInfo; both write Information entries.
                _trace.TraceEvent(TraceEventType.Information, 1, sMsg);
                _trace.Flush();
            }
        }

        public void Info(string message) => LogInfo(message);

        public void Verbose(string message) => Write(TraceEventType.Verbose, message);

        public void Warning(string message) => Write(TraceEventType.Warning, message);

        public void Error(string message) => LogError(message);

        /// <summary>
        /// Log a message at the given level
        /// </summary>
        /// <param name="message">Message, such as an ExceptionMessage</param>
        /// <param name="level">Level of the entry</param>
        public void SendMessage(IMessage message, TraceLevel level = TraceLevel.Error)
        {
            switch (level)
            {
                case TraceLevel.Verbose:
                    Verbose(message.Text);
                    break;
                case TraceLevel.Info:
                    Info(message.Text);
                    break;
                case TraceLevel.Warning:
                    Warning(message.Text);
                    break;
                default:
                    Error(message.Text);
                    break;
            }
        }

        private void Write(TraceEventType eventType, string sMsg)
        {
            if (_trace != null)
            {
                _trace.TraceEvent(eventType, 1, sMsg);
                _trace.Flush();
            }
        }

        /// <summary>
        /// Sets up a new instance
        /// </summary>
        /// <param name="sTraceIn">Trace name</param>
        /// <param name="sPathIn">File path</param>
        /// <param name="sFileIn">File name</param>
        public void SetupTraceSource(string sTraceIn, string sPathIn, string sFileIn)
        {
            // Calling this again replaces the source, after closing the previous one and its
            // listener.
            _trace?.Close();
            _trace = new TraceSource(sTraceIn)
            {
                Switch = new SourceSwitch("mySwitch") { Level = SourceLevels.Verbose }
            };

            // The listener is built before the folder exists; the file is opened on first write,
            // by which time the folder is in place.
            var listener = new MyTraceListener(sPathIn, sFileIn);

            // If the log folder is not there the listener will not write a log file, so create folder here
            if (sPathIn != null && sFileIn != null)
            {
                string sDir = null;
                try
                {
                    // An invalid path is ignored here, which leaves sDir null and skips folder
                    // creation.
                    sDir = Path.GetDirectoryName(sPathIn + sFileIn);
                }
                catch (Exception)
                {
                    // ignored
                }

                if (sDir != null && !new DirectoryInfo(sDir).Exists)
                {
                    // The folder created is sPathIn itself, matching sDir only when sPathIn ends
                    // with a separator.
                    Directory.CreateDirectory(sPathIn);
                }
            }

            _trace.Listeners.Add(listener);
            // Set even if the folder could not be created, so true means configured, not that
            // writing works.
            IsSetup = true;
        }

        /// <summary>
        /// Stop the tracer
        /// </summary>
        public void Stop()
        {
            // Closing the source closes its listeners; later Log calls still reach the closed
            // source.
            _trace?.Close();
        }
    }
}
