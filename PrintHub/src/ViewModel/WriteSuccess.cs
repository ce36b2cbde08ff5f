/*
 * Records a completed write with its read-back value. TestSuccess compares the two, so a
 * mismatched read counts as a failure.
 */
using PrinterLibrary;

namespace PrintHub.ViewModel
{
    public class WriteSuccess : IReadWriteTestStep
    {
        public WriteSuccess(HexString writeAttempt, HexString readValue)
        {
            WriteAttempt = writeAttempt;
            ReadValue = readValue;
        }

        public HexString ReadValue { get; }
        public bool TestSuccess { get { return WriteAttempt == ReadValue; } }
        public HexString WriteAttempt { get; }
    }
}
