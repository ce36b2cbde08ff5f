/*
 * Declares one interface exposing a read-only success flag and a HexString value.
 */
using PrinterLibrary;

namespace PrintHub.ViewModel
{
    public interface IReadWriteTestStep
    {
        bool TestSuccess { get; }
        HexString WriteAttempt { get; }
    }
}
