/*
 * Names the byte values found in printer status records and commands. These include system state
 * flags, per-model mode and media flags, TOF sensor and present modes, logical cartridge IDs, a
 * model-neutral media state and the list of printer errors. Most of these are byte-backed so they
 * can sit directly in the marshalled status structs. The paired _IP60 and _LX610 enums use
 * identical bit values, so the same raw byte reads the same way under either type.
 */
using System;

namespace PrinterLibrary
{
    /// <summary>
    /// Bit 0x08 has no member, and a raw value of zero matches no named state.
    /// </summary>
    [Flags]
    public enum SystemStatus : byte
    {
        Idle = 0x01,
        Busy = 0x02,
        Printing = 0x04,
        Paused = 0x10,
        PowerUpCycle = 0x20,
        Offline = 0x40,
        Unknown = 0x80
    }

    [Flags]
    internal enum SystemModeFlags_IP60 : byte
    {
        CutterSystem = 0x01,
        NoUnpresentAfterCut = 0x02,
        EnableLidSwitch = 0x04,
        EnableEndOfRollDetection = 0x08,
        InitFeedOnPOR = 0x10,
        DoCutOnFirstTOFEdge = 0x20,
        DoExtendedPresentOnCoverOpen = 0x40
    }

    [Flags]
    internal enum SystemModeFlags_LX610 : byte
    {
        CutterSystem = 0x01,
        NoUnpresentAfterCut = 0x02,
        EnableLidSwitch = 0x04,
        EnableEndOfRollDetection = 0x08,
        InitFeedOnPOR = 0x10,
        DoCutOnFirstTOFEdge = 0x20,
        DoExtendedPresentOnCoverOpen = 0x40
    }

    public enum TOFSensorType : byte
    {
        ThroughMode = 0x0,
        ReflectiveMode = 0x1,
        ContinuousMode = 0x2,
        /// <summary>
        /// 0xFF marks "leave the setting as is" when building a command, rather than naming a
        /// sensor mode.
        /// </summary>
        NoChange = 0xFF
    }

    [Flags]
    public enum PresentMode : byte
    {
        /// <summary>
        /// Zero means no bits are set, so HasFlag(NonPresentMode) is always true; test for it with
        /// ==.
        /// </summary>
        NonPresentMode =                        0x0,
        PresentAfterNoActivity =                0x1,
        PresentBetweenEveryLabel =              0x2,
        CutAfterEveryPrintNoPresent =           0x4,
        WaitForFeedButtonAfterPresent =         0x8,
        PresentOnFeedButtonPressed =            0x10,
        FeedLengthOfLabelAfterPresent =         0x20,
        PresentOnCount =                        0x40,
        EnableCutter =                          0x80,
        NoChange =                              0xFF
    }

    [Flags]
    public enum PresentMode_LX910 : byte
    {
        NonPresentMode = 0x0,
        PresentAfterNoActivity = 0x1,
        PresentBetweenEveryLabel = 0x2,
        CutAfterEveryPrintNoPresent = 0x4,
        WaitForFeedButtonAfterPresent = 0x8,
        PresentOnFeedButtonPressed = 0x10,
        FeedLengthOfLabelAfterPresent = 0x20,
        PresentOnCount = 0x40,
        EnableCutter = 0x80,
        NoChange = 0xFF
    }

    /// <summary>
    /// IDs are byte values as reported by the printer. Values not listed here can still arrive and
    /// will show as bare numbers.
    /// </summary>
    public enum LogicalCartridgeID : byte
    {
        MissingCartridge =                      0x20,
        CartridgeLotusBW =                      0x34,
        CartridgeRushmoreBW =                   0x3F,
        CartridgeLotusColor =                   0x54,
        CartridgeDXLColor =                     0x56,
        CartridgeLotusGalrotraPigmentColor = 0x58,
        CartridgeRushmoreColor =                0x5F,
        CartridgeJunoColor =                    0x64,
        CartridgeJunoPigment =                  0x74
    }

    public enum MediaStatus
    {
        PaperIn = 0,
        PaperAtTOF,
        PaperAtPresent,
        PaperAtRFID,
        Unknown
    }

    [Flags]
    internal enum MediaStatus_IP60 : byte
    {
        PaperIn =           0x01,
        PaperAtTOF =        0x02,
        TOFCalibrated =     0x04,
        PastPORHandling =   0x10,
        LabelEdgeFound =    0x20,
        TOFBusy =           0x40,
        PaperPresented =    0x80
    }

    [Flags]
    internal enum MediaStatus_LX610 : byte
    {
        PaperIn =           0x01,
        PaperAtTOF =        0x02,
        TOFCalibrated =     0x04,
        PastPORHandling =   0x10,
        LabelEdgeFound =    0x20,
        TOFBusy =           0x40,
        PaperPresented =    0x80
    }

    /// <summary>
    /// Known printer errors
    /// </summary>
    public enum PrinterError
    {
        /// <summary>
        /// InvalidCartridge is 0 and DisplayInkLow is 1. Values 2 to 14 are unused.
        /// </summary>
        InvalidCartridge,
        DisplayInkLow,
        /// <summary>
        /// Later members count on from 15, so AmbientTempOutOfRange is 16 and TofEdgeSensingError
        /// is 35. Inserting a member after this point renumbers every member that follows it.
        /// </summary>
        AlignmentNeeded = 15,
        AmbientTempOutOfRange,
        BufferOverrunError,
        CarrierStall,
        CarrierServoError,
        CutterError,
        EndOfRoll,
        FeedStall,
        FeedServoError,
        InkEmpty,
        InkLow,
        LifterSystemError,
        MissingCartridge,
        ModelNumberError,
        PaperJam,
        PaperOut,
        PenDataError,
        PenShort,
        PenTypeError,
        PrintImageOutOfBounds,
        TofEdgeSensingError
    }
}
