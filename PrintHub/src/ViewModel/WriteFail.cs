/*
 * Records a failed write: it keeps the attempted value and always reports TestSuccess as false.
 */
using PrinterLibrary;

namespace PrintHub.ViewModel
{
    public class WriteFail : IReadWriteTestStep
    {
        public WriteFail(HexString writeAttempt)
        {
            WriteAttempt = writeAttempt;
        }

        public bool TestSuccess { get { return false; } }
        public HexString WriteAttempt { get; }
    }
}
