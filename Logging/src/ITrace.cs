using System;

namespace ElreVel.Logging
{
    /// <summary>
    /// Interface for application tracing and exception logging.
    /// </summary>
    public interface ITrace
    {
        /// <summary>
        /// Has the trace been set up? Null trace may be used until all files and paths determined.
        /// </summary>
        bool IsSetup { get; }

        /// <summary>
        /// Log a message
        /// </summary>
        /// <param name="message">Message entry</param>
        void LogMsg(string message);

        /// <summary>
        /// Log an information message
        /// </summary>
        /// <param name="message">Message entry</param>
        void LogInfo(string message);

        /// <summary>
        /// Log an error message
        /// </summary>
        /// <param name="message">Message entry</param>
        void LogError(string message);
        
        /// <summary>
        /// Log an exception
        /// </summary>
        /// <param name="ex">Exception</param>
        /// <param name="showDialog">Show dialog with exception message</param>
        void LogException(Exception ex, bool showDialog = false);

        /// <summary>
        /// Setup a trace
        /// </summary>
        /// <param name="sTraceIn">Trace name</param>
        /// <param name="sPathIn">File path</param>
        /// <param name="sFileIn">File name</param>
        void SetupTraceSource(string sTraceIn, string sPathIn, string sFileIn);

        /// <summary>
        /// Log an information message
        /// </summary>
        /// <param name="message">Message entry</param>
        void Info(string message);

        /// <summary>
        /// Log a detailed message
        /// </summary>
        /// <param name="message">Message entry</param>
        void Verbose(string message);

        /// <summary>
        /// Log a warning message
        /// </summary>
        /// <param name="message">Message entry</param>
        void Warning(string message);

        /// <summary>
        /// Log an error message
        /// </summary>
        /// <param name="message">Message entry</param>
        void Error(string message);

        /// <summary>
        /// Log a message at the given level
        /// </summary>
        /// <param name="message">Message, such as an ExceptionMessage</param>
        /// <param name="level">Level of the entry</param>
        void SendMessage(IMessage message, TraceLevel level = TraceLevel.Error);
    }
}
