/*
 * Marks a printer that exposes an RFID module, extending ITorlafenPrinter.
 */
using PrinterLibrary.Modules;

namespace PrinterLibrary
{
    public interface IHaveRfid : ITorlafenPrinter
    {
        IRfidModule RfidModule { get; }
    }
}
