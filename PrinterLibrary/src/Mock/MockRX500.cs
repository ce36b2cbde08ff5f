/*
 * Mock RX500 printer that implements the RFID and STM32 capability interfaces, so it can be used
 * without real hardware.
 */
using PrinterLibrary.Mock.Status;
using PrinterLibrary.Modules;
using System;

namespace PrinterLibrary.Mock
{
    public class MockRX500 : MockTorlafenPrinter, IHaveRfid, IHaveSTM32
    {
        /// <summary>
        /// Built from MockRfidStatus with null as the second argument, and settable so tests can
        /// swap it.
        /// </summary>
        public IRfidModule RfidModule { get; set; } = new RfidModule(new MockRfidStatus(), null);

        public MockRX500(string printerName) : base(printerName)
        {
        }

        public override string DriverName { get; set; }
        public override int PgaVersion { get; set; }
        public override string PID { get; set; }
        /// <summary>
        /// Reading STM32 throws NotImplementedException.
        /// </summary>
        public STM32Info STM32 { get => throw new NotImplementedException(); }
    }
}
