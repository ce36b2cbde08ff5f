/*
 * Gives a status source a single 16-bit STM32 version value.
 */
using System;

namespace PrinterLibrary
{
    public interface ISTM32Status
    {
        UInt16 STM32Version { get; }
    }
}
