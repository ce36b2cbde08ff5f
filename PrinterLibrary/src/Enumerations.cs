/*
 * Enumerations shared across the printer library for cartridge kinds, cartridge OEM identity,
 * cartridge status bits, the horizontal scan setting and hidden settings.
 */
using System;
using System.ComponentModel;

namespace PrinterLibrary
{
    public enum CartridgeType
    {
        /// <summary>
        /// Unknown is 0, the default value of the enum, and is kept separate from None (1).
        /// </summary>
        Unknown = 0,
        None = 1,
        Rushmore = 2,
        Lotus = 3,
        DXL = 4,
        Juno = 5,
    };

    public enum AllowedCartridgeID
    {
        [Description("Torlafen OEM cartridges")]
        Torlafen = 0x4000,
    }

    /// <summary>
    /// Flags enum stored in a byte, so several status bits can be combined in one value.
    /// </summary>
    [Flags]
    internal enum CartridgeStatus : byte
    {
        PenInNoPen = 0x01,

        PenCapped = 0x02,

        PenInInstallPosition = 0x04,

        PenDetectedAndGood = 0x08,

        /// <summary> Set means CM is in motion or out of position </summary>
        Busy = 0x80,

    };

    public enum HorizontalScanEnable : byte
    {
        NotEnabled,
        EnabledScan,
        /// <summary>
        /// NotEnabled is 0 and EnabledScan is 1 implicitly; NoChange is set apart from them at
        /// 0xFF.
        /// </summary>
        NoChange = 0xFF,
    };

    public enum HorizontalScanEnable_LX910 : byte
    {
        NotEnabled,
        EnabledScan,
        NoChange = 0xFF,
    };

    public enum HiddenSettings
    {
        Quality,
        Saturation
    };

}
