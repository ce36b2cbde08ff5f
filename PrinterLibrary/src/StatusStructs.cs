/*
 * Mirrors the raw status record of two printer models as structs that marshalling can map byte for
 * byte. Sequential layout with Pack = 1 puts each field directly after the previous one with no
 * padding. Each ByValArray has a fixed SizeConst, so the offset of every field depends on the size
 * of every field before it. The two structs match field for field and differ only in the per-model
 * SystemMode and PaperPresentFlag enum types, which share bit values.
 */
using System;
using System.Runtime.InteropServices;

namespace PrinterLibrary
{
    /// <summary>
    /// Pack = 1 stops marshalling from padding fields to alignment. Without it, a UInt16 or UInt32
    /// could shift off the byte where the device puts it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct IP60Status
    {
        //DLL_Header
        public byte StartChar;
        public byte NumMesgBytes;
        public char RecordType;
        public byte RecordNum;

        //Local_Version
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public char[] VersionDate;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public char[] ChecksumFW;
        public byte PGAVersion;

        //Local_System_Status
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public char[] USBSerialNum;
        public byte ModelNumber;
        public byte OEMID;
        public SystemModeFlags_IP60 SystemMode;
        public byte CartridgeType;
        /// <summary>
        /// Kept as a raw char at byte 33 rather than the SystemStatus enum, so it must be cast
        /// before its flags can be tested.
        /// </summary>
        public char SystemStatus;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] ErrorFlag;
        /// <summary>
        /// Both enums are byte-backed, so TOFSensorMode is at 37, PresMode at 38 and PresentDelay
        /// at 39.
        /// </summary>
        public TOFSensorType TOFSensorMode;
        public PresentMode PresMode;
        public byte PresentDelay;

        /// <summary>
        /// The four user offsets are signed single bytes at 40 to 43, while the factory offsets
        /// after them are unsigned 16-bit values at 44 to 51.
        /// </summary>
        public sbyte TOFOffset;
        public sbyte HorzOffset;
        public sbyte PresentOffset;
        public sbyte CutterOffset;
        /// <summary>
        /// Marshalling reads multi-byte fields in the host's byte order.
        /// </summary>
        public UInt16 FactoryTOFOffset;
        public UInt16 FactoryHorzOffset;
        public UInt16 FactoryPresentOffset;
        public UInt16 FactoryCutterOffset;
        public byte TOFSensorCal;
        public byte PaperOutCal;
        public MediaStatus_IP60 PaperPresentFlag;
        public byte ClampStatus;
        /// <summary>
        /// CartridgeChanges sits at 56 to 57 and MonoCartridgeChanges at 58 to 59. The four UInt32
        /// counters that follow fill bytes 60 to 75.
        /// </summary>
        public UInt16 CartridgeChanges;
        public UInt16 MonoCartridgeChanges;
        public UInt32 TotalPrints;
        public UInt32 YellowSpits;
        public UInt32 MagentaSpits;
        public UInt32 CyanMonoSpits;
        public byte FeedSpeed;
        public byte PrintSpeed;
        public byte ReverseFeedSpeed;
        /// <summary>
        /// CartridgeStatus starts at byte 79. The offsets of every later field depend on its size.
        /// </summary>
        public CartridgeStatus CartridgeStatus;
        public UInt16 CartridgeChangePos;
        public byte LogIDCart1;
        public byte AlignNeededCart;
        public byte AlignCMYKHorz;
        public byte AlignCMYKVert;
        public byte AlignColorNearBidi;
        public byte AlignColorFarBidi;
        public byte AlignBlackBidi;
        public byte AlignSkew;
        public UInt16 CartridgeOEMID;
        public UInt16 CartridgeOEMIDAllowed;
        public byte HorizontalScanEnabled;
        public UInt16 HorizontalScanOffset;
        public UInt16 ScannedHorizontalOffset;
        public byte AmbientTemp;
        public byte HeadTemp;
        public byte HeadTSROffset;
        public byte HeadTSRValue;
        public byte CartridgeCurrent;
        public byte TOFSensorValue;
        public byte PaperOutValue;
        public byte AASensorValue;
        public byte AASensorCal;
        public UInt16 CapTimer;
        public byte PenIdleTime;
        public byte PresentCount;
        public byte JobStatus;
        public byte EndOfRollCheckLength;
        public byte CutterMargin;
        public byte MaxTOFSearchDistance;
        public byte NumLabelsPerWipe;
        public byte SensorLowTOF;
        public byte SensorHighTOF;
        public byte FanOnTime;
        public byte MinLoopCal;
        public byte MidLoopCal;
        public byte MaxLoopCal;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] Filler;

        public byte FeedTestCycleFlag;
        public byte FeedTestPWMNominal;
        public byte FeedTestSpeedChange;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)]
        public byte[] FillerB;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public byte[] FillerSTMicro;

        /// <summary>
        /// Checksum and EndChar are the last two bytes, so any field added or resized above moves
        /// them too.
        /// </summary>
        public byte Checksum;
        public byte EndChar;
    }

    /// <summary>
    /// Same layout as IP60Status. Only SystemMode and PaperPresentFlag use the LX610 enums, whose
    /// bit values equal the IP60 ones.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct LX610Status
    {
        //DLL_Header
        public byte StartChar;
        public byte NumMesgBytes;
        public char RecordType;
        public byte RecordNum;

        //Local_Version
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public char[] VersionDate;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public char[] ChecksumFW;
        public byte PGAVersion;

        //Local_System_Status
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public char[] USBSerialNum;
        public byte ModelNumber;
        public byte OEMID;
        public SystemModeFlags_LX610 SystemMode;
        public byte CartridgeType;
        /// <summary>
        /// A raw char at byte 33, the same as in IP60Status. Cast it to read the SystemStatus
        /// flags.
        /// </summary>
        public char SystemStatus;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] ErrorFlag;
        public TOFSensorType TOFSensorMode;
        /// <summary>
        /// Uses the shared PresentMode type, not PresentMode_LX910.
        /// </summary>
        public PresentMode PresMode;
        public byte PresentDelay;

        public sbyte TOFOffset;
        public sbyte HorzOffset;
        public sbyte PresentOffset;
        public sbyte CutterOffset;
        public UInt16 FactoryTOFOffset;
        public UInt16 FactoryHorzOffset;
        public UInt16 FactoryPresentOffset;
        public UInt16 FactoryCutterOffset;
        public byte TOFSensorCal;
        public byte PaperOutCal;
        /// <summary>
        /// Byte 54. The MediaStatus_LX610 bits equal the IP60 ones.
        /// </summary>
        public MediaStatus_LX610 PaperPresentFlag;
        public byte ClampStatus;
        public UInt16 CartridgeChanges;
        public UInt16 MonoCartridgeChanges;
        /// <summary>
        /// TotalPrints and the three spit counters fill bytes 60 to 75 as UInt32 values.
        /// </summary>
        public UInt32 TotalPrints;
        public UInt32 YellowSpits;
        public UInt32 MagentaSpits;
        public UInt32 CyanMonoSpits;
        public byte FeedSpeed;
        public byte PrintSpeed;
        public byte ReverseFeedSpeed;
        /// <summary>
        /// Starts at byte 79, and the size of its type fixes every offset after it.
        /// </summary>
        public CartridgeStatus CartridgeStatus;
        public UInt16 CartridgeChangePos;
        public byte LogIDCart1;
        public byte AlignNeededCart;
        public byte AlignCMYKHorz;
        public byte AlignCMYKVert;
        public byte AlignColorNearBidi;
        public byte AlignColorFarBidi;
        public byte AlignBlackBidi;
        public byte AlignSkew;
        public UInt16 CartridgeOEMID;
        public UInt16 CartridgeOEMIDAllowed;
        public byte HorizontalScanEnabled;
        public UInt16 HorizontalScanOffset;
        public UInt16 ScannedHorizontalOffset;
        public byte AmbientTemp;
        public byte HeadTemp;
        public byte HeadTSROffset;
        public byte HeadTSRValue;
        public byte CartridgeCurrent;
        public byte TOFSensorValue;
        public byte PaperOutValue;
        public byte AASensorValue;
        public byte AASensorCal;
        public UInt16 CapTimer;
        public byte PenIdleTime;
        public byte PresentCount;
        public byte JobStatus;
        public byte EndOfRollCheckLength;
        public byte CutterMargin;
        public byte MaxTOFSearchDistance;
        public byte NumLabelsPerWipe;
        public byte SensorLowTOF;
        public byte SensorHighTOF;
        public byte FanOnTime;
        public byte MinLoopCal;
        public byte MidLoopCal;
        public byte MaxLoopCal;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] Filler;

        public byte FeedTestCycleFlag;
        public byte FeedTestPWMNominal;
        public byte FeedTestSpeedChange;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)]
        public byte[] FillerB;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public byte[] FillerSTMicro;

        /// <summary>
        /// The final two bytes of the record. Resizing any field above moves them.
        /// </summary>
        public byte Checksum;
        public byte EndChar;
    }
}
