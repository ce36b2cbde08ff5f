using System;

namespace PrinterLibrary
{
    /// <summary>
    /// A status record that is not framed as the model expects.
    /// </summary>
    public class InvalidStatusException : Exception
    {
        public InvalidStatusException(string message) : base(message)
        {
        }
    }
}
