using System;
using System.Diagnostics;

namespace ElreVel.Logging
{
    /// <summary>
    /// Exception display to trace
    /// </summary>
    internal static class Excpt
    {
        /// <summary>
        /// Display an exception to trace listeners
        /// </summary>
        /// <param name="trace">Apps trace used for displaying information</param>
        /// <param name="sException">Exception returned</param>
        /// <param name="fShowDialog">Show dialog box</param>
        public static void Log(ITrace trace, string sException, bool fShowDialog)
        {
            // Show top stack trace which gives info on the method calling this class
            var message = String.Format("EXCEPTION in {0}() -> {1}",
                new StackTrace().GetFrame(1).GetMethod().Name,
                sException);
            // Frame 1 is the method that called Log, so the entry names where the exception was
            // caught; adding a wrapper between them would shift this.
            trace.LogError(message);

            // Frame 2 is one step further up the stack, giving the caller of that method as extra
            // context; a thread's outermost method has none.
            var previousCall = String.Format("Previous call: {0}()",
                new StackTrace().GetFrame(2)?.GetMethod().Name);
            trace.LogError(previousCall);
        }
    }
}
