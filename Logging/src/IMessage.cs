using System;

namespace ElreVel.Logging
{
    /// <summary>
    /// Level of a message sent to the trace
    /// </summary>
    public enum TraceLevel
    {
        Error,
        Warning,
        Info,
        Verbose
    }

    /// <summary>
    /// A message that can be sent to the trace
    /// </summary>
    public interface IMessage
    {
        /// <summary>
        /// Text written to the log
        /// </summary>
        string Text { get; }
    }

    /// <summary>
    /// A message about an exception, with what was being done when it happened
    /// </summary>
    public class ExceptionMessage : IMessage
    {
        private ExceptionMessage(Exception exception, string description)
        {
            Text = $"{description}{Environment.NewLine}Message: {exception.Message}" +
                   $"{Environment.NewLine}Type: {exception.GetType().FullName}" +
                   $"{Environment.NewLine}StackTrace: {exception.StackTrace}";
        }

        public string Text { get; }

        /// <summary>
        /// An exception that was caught and handled
        /// </summary>
        /// <param name="exception">Exception caught</param>
        /// <param name="description">What was being done</param>
        public static IMessage Handled(Exception exception, string description)
        {
            return new ExceptionMessage(exception, description);
        }
    }
}
