/*
 * Marks a printer that exposes STM32Info, extending ITorlafenPrinter.
 */
using PrinterLibrary.Modules;

namespace PrinterLibrary
{
    public interface IHaveSTM32 : ITorlafenPrinter
    {
        STM32Info STM32 { get; }
    }
}
