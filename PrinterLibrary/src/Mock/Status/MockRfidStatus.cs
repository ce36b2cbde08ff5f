/*
 * Fixed RFID status for mocks, where ExampleRfidProperty always returns true.
 */
using PrinterLibrary.Status_Interfaces;

namespace PrinterLibrary.Mock.Status
{
    public class MockRfidStatus : IRfidStatus
    {
        public bool ExampleRfidProperty => true;
    }
}
