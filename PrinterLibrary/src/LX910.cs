/*
 * Models one label printer on top of a shared connection. The LX910 class turns the most recently
 * parsed device status into the library's generic state, media status and error list. The nested
 * Status class owns that status record and builds the fixed-format command byte arrays sent to the
 * device. A raw status reply enters through Status.ParseStatus, which checks its framing,
 * unmarshals it into the packed LX910Status struct, swaps the multi-byte fields when asked, and
 * replaces the stored record in one assignment. The same Status instance is handed to the
 * LoopFeed, STM32 and Production modules and exposed as InternalStatus, so all of them read
 * whatever the last parse stored. ErrorList is built lazily and only reflects a new status after
 * ResetCaches clears its cache.
 */
using System.Linq;
using System.Reflection;
using System.Text;
using ElreVel.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Endian = ElreVel.Endian;

namespace PrinterLibrary
{
    #region Public Properties
    /// <summary>
    /// Adds the STM32 interface to the generic printer base; all device-specific knowledge lives in
    /// the nested Status class and the enums at the end of the class.
    /// </summary>
    public class LX910 : TorlafenPrinter, IHaveSTM32, ITorlafenPrinter
    {
        /// <summary>
        /// The three driver constants are bundled into a fresh DriverInfo by the Driver property;
        /// DriverName and DriverVersion both read back through Driver.
        /// </summary>
        public const string LX910DriverIniFile = "pt_lp910.ini";
        public const string LX910DriverName = "Color Label 910";
        public const string LX910PrinterDriverDll = "PT_910_d.dll";
        public LX910(string printerName, IPrinterConnection connection)
            : base(printerName, connection)
        {
            // The _lastStatus field initializer runs before the base constructor, so the instance
            // is already non-null here. Passing that same instance to each module means the
            // modules see every later ParseStatus result without being rebuilt.
            LoopFeed = new Modules.LoopFeed(_lastStatus, Connection);
            STM32 = new Modules.STM32Info(_lastStatus, Connection);
            Production = new Modules.ProductionInfo(_lastStatus, Connection);
        }
        #region Public Overrides
        public override SystemStatus CurrentState
        {
            get
            {
                // Offline is checked before the status record is read, so a status parsed before
                // the link dropped never surfaces as Idle or Printing.
                if (PrinterOffline) return SystemStatus.Offline;

                // The system status arrives as a character. Any value outside the five listed
                // members, including the zero of a record that was never parsed, falls to the
                // default case and gives Unknown.
                switch (_lastStatus.SystemStatus)
                {
                    case SystemStatusLX910.Idle: return SystemStatus.Idle;
                    case SystemStatusLX910.Busy: return SystemStatus.Busy;
                    case SystemStatusLX910.Printing: return SystemStatus.Printing;
                    case SystemStatusLX910.Paused: return SystemStatus.Paused;
                    case SystemStatusLX910.PowerUpCycle: return SystemStatus.PowerUpCycle;
                    default: return SystemStatus.Unknown;
                }
            }
        }
        public override string DriverName
        {
            get { return Driver.DriverName; }
        }
        public override DriverInfo Driver
        {
            // A new DriverInfo is built on every read; no instance is cached.
            get { return new DriverInfo(LX910DriverName, LX910PrinterDriverDll, LX910DriverIniFile); }
        }

        public override Version DriverVersion
        {
            // The string from the bridge is parsed by Version's constructor, which throws if it is
            // not a dotted version string.
            get { return new Version(WindowsPrinterBridge.GetPrinterDriverVersion(Driver.DriverDll)); }
        }
        /// <summary>
        /// Cache for ErrorList; null means the list is rebuilt on the next read, and ResetCaches
        /// sets it back to null.
        /// </summary>
        private IList<PrinterError> _errorList;
        public override IList<PrinterError> ErrorList
        {
            get
            {
                // Once built, the same list object is returned even if the status has since been
                // reparsed, until ResetCaches runs.
                if (_errorList != null) return _errorList;

                _errorList = new List<PrinterError>();
                // When offline, the empty list is cached and returned, so none of the checks below
                // run until the cache is cleared again.
                if (PrinterOffline) return _errorList;

                IList<ErrorFlagsLX910> errors = EnumUtil.ToList<ErrorFlagsLX910>();
                ErrorFlagsLX910 current = _lastStatus.ErrorFlags;

                // Each named flag is tested on its own, so a status with several bits set yields
                // one entry per bit, in the enum's declaration order.
                foreach (ErrorFlagsLX910 error in errors)
                {
                    if (error == ErrorFlagsLX910.None) continue;
                    if (current.HasFlag(error))
                    {
                        // With the cartridge marked missing, pen type and pen data bits are
                        // skipped, so that only the MissingCartridge entry added below is reported
                        // for that condition.
                        if (Cartridge.CartridgeState.HasFlag(Modules.CartridgeState.Missing))
                        {
                            switch (error)
                            {
                                case ErrorFlagsLX910.PenTypeError:
                                case ErrorFlagsLX910.PenDataError:
                                    continue;
                            }
                        }
                        try
                        {
                            // Flags are mapped to PrinterError by identical member name. A flag
                            // with no same-named PrinterError member makes Enum.Parse throw, and
                            // the empty catch leaves that flag out of the list.
                            _errorList.Add((PrinterError)Enum.Parse(typeof(PrinterError), error.ToString()));
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                // The cartridge state adds at most one more entry; states not named in these cases
                // add nothing.
                switch (Cartridge.CartridgeState)
                {
                    case Modules.CartridgeState.Missing:
                        _errorList.Add(PrinterError.MissingCartridge);
                        break;
                    case Modules.CartridgeState.Invalid:
                        _errorList.Add(PrinterError.InvalidCartridge);
                        break;
                    case Modules.CartridgeState.InkLow:
                        // If the InkLow status bit already produced PrinterError.InkLow,
                        // DisplayInkLow is not added, so low ink is reported once.
                        if (!_errorList.Contains(PrinterError.InkLow))
                            _errorList.Add(PrinterError.DisplayInkLow);
                        break;
                    case Modules.CartridgeState.InkEmpty:
                        _errorList.Add(PrinterError.InkEmpty);
                        break;
                }
                // Checked independently of the cartridge state, so this entry can appear alongside
                // any of the cases above.
                if (Cartridge.NeedsAlignment) _errorList.Add(PrinterError.AlignmentNeeded);

                return _errorList;
            }
        }
        public bool HasRFID
        {
            get { return true; }
        }
        protected override int QualityOffset
        {
            get {  throw new NotImplementedException();}
        }
        public Modules.LoopFeed LoopFeed { get; }
        public MediaStatus MediaStatus
        {
            get
            {
                // The cases are tried top to bottom and the first matching bit wins: presented
                // outranks at-TOF, which outranks paper-in. For example, flags PaperIn and
                // PaperAtTOF together give PaperAtTOF, and a record with none of the three bits
                // gives Unknown.
                switch (_lastStatus.MediaStatus)
                {
                    case var flags when flags.HasFlag(MediaStatusLX910.PaperPresented): return MediaStatus.PaperAtPresent;
                    case var flags when flags.HasFlag(MediaStatusLX910.PaperAtTOF): return MediaStatus.PaperAtTOF;
                    case var flags when flags.HasFlag(MediaStatusLX910.PaperIn): return MediaStatus.PaperIn;
                    default: return MediaStatus.Unknown;
                }
            }
        }
        public override string PID
        {
            get { return "0037"; }
        }
        public Modules.STM32Info STM32 { get; }
        public Modules.ProductionInfo Production { get; }
        #endregion
        /// <summary>
        /// Embedded resource names for the PRN jobs this printer hands to its base class through
        /// these overrides; CleanCartridgePrnFile and RejectPrintPrnFile return the same resource.
        /// </summary>
        protected override string AlignCartridgePrnFile
        {
            get { return "PrinterLibrary.PRNs.LX910_Align.prn"; }
        }
        protected override string CleanCartridgePrnFile
        {
            get { return "PrinterLibrary.PRNs.LX910_Purge.prn"; }
        }
        protected override Modules.ICartridgeValue DefaultCartridge
        {
            // Each read returns a new cartridge value object.
            get { return new Modules.JunoCartridge(); }
        }
        protected override string RejectPrintPrnFile
        {
            get { return "PrinterLibrary.PRNs.LX910_Purge.prn"; }
        }
        protected override string TestOffsetPrnFile
        {
            get { return "PrinterLibrary.PRNs.LX910_OffsetPrint.prn"; }
        }
        #endregion

        #region Internal properties and methods

        /// <summary>
        /// The one status record for this printer. The readonly reference is shared with the
        /// modules and InternalStatus, while ParseStatus replaces the struct inside it.
        /// </summary>
        private readonly Status _lastStatus = new Status();
        internal override IPrinterStatus InternalStatus
        {
            get { return _lastStatus; }
        }
        #endregion

        protected override void ResetCaches()
        {
            // Only the error list is cached, so clearing it is enough for the next ErrorList read
            // to reflect the current status.
            _errorList = null;
        }

        #region Private structures, classes, enums, etc.

        /// <summary>
        /// Wraps the last parsed LX910Status and serves it through many status interfaces, along
        /// with builders for device commands. Before the first successful ParseStatus the struct is
        /// default: numbers read zero and array fields are null. The FirmwareChecksum, VersionDate
        /// and ErrorFlags getters turn that into null, null and None. The command properties made
        /// from literal bytes allocate a new array on every read, so a caller can alter one without
        /// affecting later results.
        /// </summary>
        private class Status : IHC11Status, ISTM32Status, IPrinterStatus, IAlignmentStatus, ILabelFeedStatus, ICartridgeStatus, IStatisticStatus, IDeviceInfoStatus, ILoopFeedStatus, IProductionStatus
        {
            /// <summary>
            /// Replaced as a whole by ParseStatus; no getter writes to it.
            /// </summary>
            private LX910Status _lx910Status;
            public byte AASensorCalibration
            {
                get { return _lx910Status.AASensorCal; }
            }
            public byte AASensorValue
            {
                get { return _lx910Status.AASensorValue; }
            }
            public bool AlignmentNeededSet
            {
                // Only a stored 1 means alignment is needed; any other value reads as false.
                get { return _lx910Status.AlignNeededCart == 1; }
            }
            public AllowedCartridgeID AllowedCartridgeOemID
            {
                // This 16-bit ID was byte-swapped in ParseStatus when fixEndian was true, so the
                // cast sees the value in host order.
                get { return (AllowedCartridgeID)_lx910Status.CartridgeOEMIDAllowed; }
            }
            public byte AmbientTemperature
            {
                get { return _lx910Status.AmbientTemp; }
            }
            public byte AverageSpeed
            {
                get { return _lx910Status.TestCycleAVGSpeed; }
            }
            public bool CanChangeCartridge
            {
                // Tests a single bit of the cartridge status; other bits do not affect the result.
                get { return CartridgeStatus.HasFlag(CartridgeStatus.PenInInstallPosition); }
            }
            public ushort CartridgeChanges
            {
                get { return _lx910Status.CartridgeChanges; }
            }
            public byte[] CapPenCommand
            {
                // The command arrays here share one eight-byte shape: two fixed leading bytes, a
                // command byte in position 2, and five parameter bytes, all zero for this command.
                get { return new byte[] { 0x1b, 0x04, 0x09, 0x00, 0x00, 0x00, 0x00, 0x00 }; }
            }
            public byte[] CarrierMechanismTestCommand
            {
                get { return new byte[] { 0x1b, 0x04, 0x29, 0x00, 0x00, 0x00, 0x00, 0x00 }; }
            }
            public byte[] CarrierMotorTestCommand
            {
                get { return new byte[] { 0x1b, 0x04, 0x08, 0x00, 0x00, 0x00, 0x00, 0x00 }; }
            }
            public byte[] CarrierServoTestCommand
            {
                get { return new byte[] { 0x1b, 0x04, 0x02, 0x00, 0x00, 0x00, 0x00, 0x00 }; }
            }
            public LogicalCartridgeID CartridgeID
            {
                get { return (LogicalCartridgeID)_lx910Status.LogIDCart1; }
            }
            public byte[] ClearChangeCountsCommand
            {
                get { return new byte[] { 0x1b, 0x04, 0x14, 0x00, 0x00, 0x00, 0x00, 0x00 }; }
            }
            public sbyte CutterOffset
            {
                get { return _lx910Status.CutterOffset; }
            }
            public ulong CyanSpitsUsed
            {
                // The raw counter is widened to ulong before being multiplied by four, so a large
                // uint cannot overflow; a raw 1,000 reads as 4,000.
                get { return (ulong)_lx910Status.CyanMonoSpits * 4; }
            }
            public byte[] ErrorBits
            {
                // Returns the struct's own array rather than a copy, so writing into it changes
                // the stored status.
                get { return _lx910Status.ErrorFlag; }
            }
            public ushort FactoryCutterOffset
            {
                get { return _lx910Status.FactoryCutterOffset; }
            }
            public ushort FactoryHorzOffset
            {
                get { return _lx910Status.FactoryHorzOffset; }
            }
            public ushort FactoryPresentOffset
            {
                get { return _lx910Status.FactoryPresentOffset; }
            }
            public ushort FactoryTOFOffset
            {
                get { return _lx910Status.FactoryTOFOffset; }
            }
            public byte[] FeedMechanismTestCommand
            {
                get { return new byte[] { 0x1b, 0x04, 0x30, 0x00, 0x00, 0x00, 0x00, 0x00 }; }
            }

            public byte[] SetVerticalFrhhCommand(sbyte value)
            {
                // The sbyte is reinterpreted as a byte, so -1 is written as 0xFF, paired with the
                // page-length vertical feed offset.
                return PrinterConnection.SetSystemPageValue(SystemPageCommand, (byte)SystemPageOffsetLX910.PageLengthVerticalFeedAdjustment, (byte)value);
            }
            public byte[] SetHorizontalFrhhCommand(sbyte value)
            {
                // Same reinterpretation as the vertical setter, written to the print feed rate
                // offset instead.
                return PrinterConnection.SetSystemPageValue(SystemPageCommand, (byte)SystemPageOffsetLX910.PrintFeedRateAdjustment, (byte)value);
            }
            public byte[] FeedPaperCommand
            {
                // Uses a different leading byte pair from the system page commands and carries
                // fixed parameter bytes.
                get { return new byte[] { 0x1b, 0x2a, 0x6d, 0x04, 0x06, 0x02, 0x00, 0x00 }; }
            }
            public byte[] FeedServoTestCommand
            {
                get { return new byte[] { 0x1b, 0x04, 0x01, 0x00, 0x00, 0x00, 0x00, 0x00 }; }
            }
            public string FirmwareChecksum
            {
                get
                {
                    // Returns null, not an empty string, until a status has been parsed.
                    return _lx910Status.ChecksumFW == null ?
                        null :
                        new string(_lx910Status.ChecksumFW);
                }
            }
            public string FirmwareDate
            {
                // Takes ten characters starting at index 5 of the 16-character version field; with
                // no parsed status it returns an empty string instead of throwing.
                get { return VersionDate == null ? "" : VersionDate.Substring(5, 10); }
            }
            public byte[] FirmwareUpdateCommand
            {
                get { return new byte[] { 0x1b, 0x04, 0x07, 0x00, 0x00, 0x00, 0x00, 0x00 }; }
            }
            public string FirmwareVersion
            {
                // The first four characters of the same 16-character field that FirmwareDate
                // reads.
                get { return VersionDate == null ? "" : VersionDate.Substring(0, 4); }
            }
            public byte[] ForcePenReadCommand
            {
                get { return new byte[] { 0x1b, 0x04, 0x20, 0x00, 0x00, 0x00, 0x00, 0x00 }; }
            }
            public byte[] GoToPenChangePositionCommand
            {
                get { return new byte[] { 0x1b, 0x04, 0x0D, 0x00, 0x00, 0x00, 0x00, 0x00 }; }
            }
            public bool HasCartridge
            {
                get { return CartridgeStatus.HasFlag(CartridgeStatus.PenInNoPen); }
            }
            public byte HeadTemperature
            {
                get { return _lx910Status.HeadTemp; }
            }
            public sbyte HorzOffset
            {
                get { return _lx910Status.HorzOffset; }
            }
            public AllowedCartridgeID InstalledCartridgeOemID
            {
                get { return (AllowedCartridgeID)_lx910Status.CartridgeOEMID; }
            }
            public bool IsCutterModel
            {
                get { return true; }
            }
            public int LabelsBetweenWipes
            {
                get { return _lx910Status.NumLabelsPerWipe; }
            }
            public bool LoopCreationEnabled
            {
                // Reads bit 0x04 of the system mode, the same bit SetLoopCreationCommand changes.
                get { return SystemMode.HasFlag(SystemModeFlagsLX910.LoopCreation); }
            }
            public byte[] LoopCalibrationCommand
            {
                get { return new byte[] { 0x1b, 0x04, 0x27, 0x00, 0x00, 0x00, 0x00, 0x00 }; }
            }
            public ulong MagentaSpitsUsed
            {
                get { return (ulong)_lx910Status.MagentaSpits * 4; }
            }
            public byte MaxLoopCalibration
            {
                get { return _lx910Status.MaxLoopCal; }
            }
            public byte MidLoopCalibration
            {
                get { return _lx910Status.MidLoopCal; }
            }
            public byte MinLoopCalibration
            {
                get { return _lx910Status.MinLoopCal; }
            }
            public byte ModelNumber
            {
                get { return _lx910Status.ModelNumber; }
            }
            public byte NominalPWM
            {
                get { return _lx910Status.TestCyclePWMNominal; }
            }
            public byte OEM
            {
                get { return _lx910Status.OEMID; }
            }
            public int PagesBetweenMaintenanceWipes
            {
                // Reads the same NumLabelsPerWipe field as LabelsBetweenWipes, so both interfaces
                // report one value.
                get { return _lx910Status.NumLabelsPerWipe; }
            }
            public byte[] PaperEdgeCalibrationCommand
            {
                get { return new byte[] { 0x1b, 0x04, 0x0b, 0x00, 0x00, 0x00, 0x00, 0x00 }; }
            }
            public byte PaperOutCalibration
            {
                get { return _lx910Status.PaperOutCal; }
            }
            public byte[] PaperOutCalibrationCommand
            {
                get { return new byte[] { 0x1b, 0x04, 0x19, 0x00, 0x00, 0x00, 0x00, 0x00 }; }
            }
            public byte PaperOutSensorValue
            {
                get { return _lx910Status.PaperOutValue; }
            }
            public ushort PenCapTimeout
            {
                get { return _lx910Status.CapTimer; }
            }
            public int PgaVersion
            {
                get { return _lx910Status.PGAVersion; }
            }
            public byte PresentCount
            {
                get { return _lx910Status.PresentCount; }
            }
            public PresentMode PresentMode
            {
                get { return _lx910Status.PresMode; }
            }
            public sbyte PresentOffset
            {
                get { return _lx910Status.PresentOffset; }
            }
            public byte PresentTimer
            {
                // A stored delay of zero is reported as 20; every other value passes through
                // unchanged.
                get { return _lx910Status.PresentDelay == 0 ? (byte)20 : _lx910Status.PresentDelay; }
            }
            public int RecordNumber
            {
                get { return _lx910Status.RecordNum; }
            }
            public byte[] ResetFactoryDefaultCommand
            {
                get { return new byte[] { 0x1b, 0x04, 0x15, 0x00, 0x00, 0x00, 0x00, 0x00 }; }
            }
            public byte[] ResetSystemCommand
            {
                get { return new byte[] { 0x1b, 0x04, 0x05, 0x00, 0x00, 0x00, 0x00, 0x00 }; }
            }
            public bool ScanEnabled
            {
                get { return _lx910Status.HorizontalScanEnabled == 1; }
            }
            public int ScanSkipCount
            {
                get { return _lx910Status.EdgeScanLabels; }
            }
            public int SecondsBetweenMaintenanceSpits
            {
                // The raw value is halved with integer division, the inverse of the doubling in
                // SetMaintenanceSpitsCommand; a raw 61 reads as 30.
                get { return _lx910Status.PenIdleTime / 2; }
            }
            public int SecondsBetweenSpits
            {
                // Reads the same field, on the same scale, as SecondsBetweenMaintenanceSpits.
                get { return _lx910Status.PenIdleTime / 2; }
            }
            public byte[] SetFactoryDefaultCommand
            {
                get { return new byte[] { 0x1b, 0x04, 0x16, 0x00, 0x00, 0x00, 0x00, 0x00 }; }
            }
            public int Size
            {
                // Size of the packed marshalled layout, which is also the length of the array
                // GetStatusBytes returns.
                get { return Marshal.SizeOf(_lx910Status); }
            }
            public ulong SpitsUsed
            {
                // The largest of the three colour counts, each already scaled by four: counts of
                // 400, 800 and 1,200 give 1,200.
                get { return Math.Max(CyanSpitsUsed, Math.Max(MagentaSpitsUsed, YellowSpitsUsed)); }
            }
            public ushort STM32Version
            {
                // Byte-swapped in ParseStatus when fixEndian is true.
                get { return _lx910Status.STMicroFW; }
            }
            public bool SuppressAlignmentNeeded
            {
                // Inverse of the ShowAlignmentNeeded bit: true whenever the bit is clear,
                // including for a record that was never parsed, whose mode is zero.
                get { return !SystemMode.HasFlag(SystemModeFlagsLX910.ShowAlignmentNeeded); }
            }
            public byte[] SystemPageCommand
            {
                // Base command passed to PrinterConnection.SetSystemPageValue by every setter
                // below that writes a system page offset.
                get { return new byte[] { 0x1b, 0x04, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 }; }
            }
            public sbyte TOFOffset
            {
                get { return _lx910Status.TOFOffset; }
            }
            public byte TOFSensorCalibration
            {
                get { return _lx910Status.TOFSensorCal; }
            }
            public TOFSensorType TOFSensorMode
            {
                get { return _lx910Status.TOFSensorMode; }
            }

            public byte[] ToggleCutterCommand
            {
                // Identical to CutterTestCommand called with type 0.
                get { return CutterTestCommand(0); }
            }

            public uint TotalPrints
            {
                get { return _lx910Status.TotalPrints; }
            }
            public string Usb
            {
                // Builds the string from all four characters of the serial field, while
                // SetUsbSerialNumberCommand sends three.
                get { return new string(_lx910Status.USBSerialNum); }
            }
            public byte VariationPWM
            {
                get { return _lx910Status.TestCyclePWMVariation; }
            }

            public sbyte FrhhVertical
            {
                get { return _lx910Status.VerticalCorrection; }
            }

            public sbyte FrhhHorizontal
            {
                get { return _lx910Status.FeedSystemVertical; }
            }

            public ulong YellowSpitsUsed
            {
                get { return (ulong)_lx910Status.YellowSpits * 4; }
            }

            internal CartridgeStatus CartridgeStatus
            {
                get { return _lx910Status.CartridgeStatus; }
            }

            internal ErrorFlagsLX910 ErrorFlags
            {
                get
                {
                    // The three error bytes are assembled least significant first: bytes 0x01,
                    // 0x02, 0x00 give 0x0201, which is PaperOut plus EndOfRoll. Bits 18 and 19
                    // live in the third byte, so a value of 0x04 there sets WiperError.
                    return _lx910Status.ErrorFlag == null ?
                        ErrorFlagsLX910.None :
                        (ErrorFlagsLX910)(_lx910Status.ErrorFlag[0] | (_lx910Status.ErrorFlag[1] << 8) | (_lx910Status.ErrorFlag[2] << 16));
                }
            }
            internal MediaStatusLX910 MediaStatus
            {
                get { return _lx910Status.PaperPresentFlag; }
            }
            internal SystemModeFlagsLX910 SystemMode
            {
                get { return _lx910Status.SystemMode; }
            }
            internal SystemStatusLX910 SystemStatus
            {
                // The character is converted numerically to the enum. Values not listed give an
                // undefined enum value, which CurrentState maps to Unknown.
                get { return (SystemStatusLX910)_lx910Status.SystemStatus; }
            }
            private string VersionDate
            {
                get
                {
                    return _lx910Status.VersionDate == null ?
                        null :
                        new string(_lx910Status.VersionDate);
                }
            }
            public byte[] CutterTestCommand(byte type)
            {
                // The cutter test type goes into the first parameter byte.
                return new byte[] { 0x1b, 0x04, 0x2d, type, 0x00, 0x00, 0x00, 0x00 };
            }
            public byte[] GetFlashPageCommand(int pageNumber)
            {
                // pageNumber is truncated to its low byte, so page 256 becomes page 0.
                return new byte[] { 0x1b, 0x04, 0x12, (byte)pageNumber, 0x00, 0x00, 0x00, 0x00 };
            }
            public byte[] GetStatusBytes()
            {
                // Marshals the stored record back into its packed byte form.
                return StructToBytes(_lx910Status);
            }
            public byte[] LeftEdgeScanFrequencyCommand(int labelFrequency)
            {
                // The frequency is written big-endian in the last two bytes: 300 becomes 0x01 then
                // 0x2C. This command is seven bytes long, not eight, and values above 65,535 lose
                // their upper bits.
                var msb = (byte)(labelFrequency >> 8);
                var lsb = (byte)labelFrequency;
                return new byte[] { 0x1b, 0x2a, 0x6d, 0x00, 0x0a, msb, lsb };
            }
            public byte[] MoveTagCommand(short dwBySteps)
            {
                // The step count is doubled and then written most significant byte first into
                // positions 6 and 7: 100 steps become 200, sent as 0x00, 0xC8. The doubling
                // happens in a short, so any count above 16,383 no longer fits and wraps in an
                // unchecked context.
                byte[] moveTagCommand = { 0x1B, 0x2A, 0x6D, 0x06, 0xA2, 0x32, 0x00, 0x00 };
                dwBySteps *= 2;
                moveTagCommand[6] = (byte)(dwBySteps >> 8);
                moveTagCommand[7] = (byte)dwBySteps;
                return moveTagCommand;
            }
            public void ParseStatus(byte[] statusBytes, int bytesReceived, Boolean fixEndian = true)
            {
                // bytesReceived is used only for the length check below; the struct itself is
                // filled from statusBytes.
                var myStatus = BytesToStruct<LX910Status>(statusBytes);

                // The first byte must be 1 and the last 4, and the declared message length must
                // equal the received count minus two, so 200 bytes received need NumMesgBytes of
                // 198. Because NumMesgBytes is one byte, no reply longer than 257 bytes can pass.
                // On failure the exception is thrown before the assignment at the end, so the
                // previous status stays in place.
                if (myStatus.StartChar != 1
                    || myStatus.NumMesgBytes != bytesReceived - 2
                    || myStatus.EndChar != 4)
                {
                    throw new InvalidStatusException("Status received was invalid");
                }
                #region Endian Fixes
                // Exactly the writable fields of LX910Status are swapped here, which is why only
                // they are not readonly; single bytes and character arrays need no swap. Passing
                // false keeps these values as they were unmarshalled.
                if (fixEndian)
                {
                    myStatus.FactoryTOFOffset = Endian.SwapUInt16(myStatus.FactoryTOFOffset);
                    myStatus.FactoryHorzOffset = Endian.SwapUInt16(myStatus.FactoryHorzOffset);
                    myStatus.FactoryPresentOffset = Endian.SwapUInt16(myStatus.FactoryPresentOffset);
                    myStatus.FactoryCutterOffset = Endian.SwapUInt16(myStatus.FactoryCutterOffset);
                    myStatus.CartridgeChanges = Endian.SwapUInt16(myStatus.CartridgeChanges);
                    myStatus.MonoCartridgeChanges = Endian.SwapUInt16(myStatus.MonoCartridgeChanges);
                    myStatus.TotalPrints = Endian.SwapUInt32(myStatus.TotalPrints);
                    myStatus.YellowSpits = Endian.SwapUInt32(myStatus.YellowSpits);
                    myStatus.MagentaSpits = Endian.SwapUInt32(myStatus.MagentaSpits);
                    myStatus.CyanMonoSpits = Endian.SwapUInt32(myStatus.CyanMonoSpits);
                    myStatus.CartridgeChangePos = Endian.SwapUInt16(myStatus.CartridgeChangePos);
                    myStatus.CartridgeOEMID = Endian.SwapUInt16(myStatus.CartridgeOEMID);
                    myStatus.CartridgeOEMIDAllowed = Endian.SwapUInt16(myStatus.CartridgeOEMIDAllowed);
                    myStatus.HorizontalScanOffset = Endian.SwapUInt16(myStatus.HorizontalScanOffset);
                    myStatus.ScannedHorizontalOffset = Endian.SwapUInt16(myStatus.ScannedHorizontalOffset);
                    myStatus.CapTimer = Endian.SwapUInt16(myStatus.CapTimer);
                    myStatus.STMicroFW = Endian.SwapUInt16(myStatus.STMicroFW);
                }
                #endregion
                    // Update current status
                _lx910Status = myStatus;
            }
            public byte[] RequestStatusCommand(byte type)
            {
                // Only types 0 and 1 are accepted; the type becomes the first parameter byte.
                if (type != 0x00 && type != 0x01) throw new ArgumentException("Type must be 0x00 or 0x01");
                return new byte[] { 0x1b, 0x04, 0x03, type, 0x00, 0x00, 0x00, 0x00 };
            }
            public byte[] SetBidiValuesCommand(byte monoAlignment, byte colorBidi1, byte colorBidi2, byte monoSkew)
            {
                // The four alignment values fill parameter bytes 3 to 6 in argument order, and the
                // last byte stays zero.
                return new byte[] { 0x1b, 0x04, 0x1b, monoAlignment, colorBidi1, colorBidi2, monoSkew, 0 };
            }
            public byte[] SetCutterOffsetCommand(int cutterOffset)
            {
                // User offsets take one byte, so the int is truncated: 300 becomes 44 and -1
                // becomes 0xFF.
                return PrinterConnection.SetSystemPageValue(SystemPageCommand, (byte)SystemPageOffsetLX910.UserCutterOffset, (byte)cutterOffset);
            }
            public byte[] SetFactoryCutterOffsetCommand(int cutterOffset)
            {
                // Factory offsets are written as 16-bit values through the short overload,
                // matching their two-byte slots at 0x01, 0x03, 0x05 and 0x07. Values outside the
                // short range lose their upper bits.
                return PrinterConnection.SetSystemPageValue(SystemPageCommand, (byte)SystemPageOffsetLX910.FactoryCutterOffset, (short)cutterOffset);
            }
            public byte[] SetFactoryHorizontalOffsetCommand(int horizontalOffset)
            {
                return PrinterConnection.SetSystemPageValue(SystemPageCommand, (byte)SystemPageOffsetLX910.FactoryHorizontalOffset, (short)horizontalOffset);
            }
            public byte[] SetFactoryPresentOffsetCommand(int presentOffset)
            {
                return PrinterConnection.SetSystemPageValue(SystemPageCommand, (byte)SystemPageOffsetLX910.FactoryPresentOffset, (short)presentOffset);
            }
            public byte[] SetFactoryTofOffsetCommand(int topOfFormOffset)
            {
                return PrinterConnection.SetSystemPageValue(SystemPageCommand, (byte)SystemPageOffsetLX910.FactoryTofOffset, (short)topOfFormOffset);
            }
            public byte[] SetHorizontalOffsetCommand(int horizontalOffset)
            {
                return PrinterConnection.SetSystemPageValue(SystemPageCommand, (byte)SystemPageOffsetLX910.UserHorizontalOffset, (byte)horizontalOffset);
            }
            public byte[] SetHorizontalScanEnabledCommand(bool enable)
            {
                // The flag is sent as a single byte, 1 for enabled and 0 for disabled.
                return PrinterConnection.SetSystemPageValue(SystemPageCommand, (byte)SystemPageOffsetLX910.HorizontalLabelEdgeScanEnable, enable ? (byte)0x01 : (byte)0x00);
            }
            public byte[] SetHorizontalScanSkipCountCommand(int count)
            {
                return PrinterConnection.SetSystemPageValue(SystemPageCommand, (byte)SystemPageOffsetLX910.HorizontalEdgeSkipCount, (byte)count);
            }
            public byte[] SetInkLow0Command(long numberOfSpits)
            {
                //Value stored in firmware is 256 K droplets.
                var valueForFirmware = (short)(numberOfSpits / 262144);
                // Integer division rounds down, so 1,000,000 spits become 3 and anything under
                // 262,144 becomes 0. The quotient must fit in a short.
                return PrinterConnection.SetSystemPageValue(SystemPageCommand, (byte)SystemPageOffsetLX910.InkLowLevel0, valueForFirmware);
            }
            public byte[] SetInkLow1Command(long numberOfSpits)
            {
                //Value stored in firmware is 256 K droplets.
                var valueForFirmware = (short)(numberOfSpits / 262144);
                return PrinterConnection.SetSystemPageValue(SystemPageCommand, (byte)SystemPageOffsetLX910.InkLowLevel1, valueForFirmware);
            }

            public byte[] SetMaintenanceSpitsCommand(int secondFrequency)
            {
                // Seconds are doubled to match the halving in SecondsBetweenMaintenanceSpits, then
                // truncated to a byte: 30 becomes 60, while 128 becomes 256 and wraps to 0.
                return PrinterConnection.SetSystemPageValue(SystemPageCommand, (byte)SystemPageOffsetLX910.PenIdleMaintenanceTimerOffset, (byte)(secondFrequency * 2));
            }
            public byte[] SetMaintenanceWipesCommand(int pageFrequency)
            {
                return PrinterConnection.SetSystemPageValue(SystemPageCommand, (byte)SystemPageOffsetLX910.NumLabelsPerPenWipeOffset, (byte)pageFrequency);
            }
            public byte[] SetPenCapTimerCommand(int secondTimeout)
            {
                // Sent as a 16-bit value, matching the two-byte CapTimer field that ParseStatus
                // swaps.
                return PrinterConnection.SetSystemPageValue(SystemPageCommand, (byte)SystemPageOffsetLX910.PenCapTimer, (short)secondTimeout);
            }
            public byte[] SetPresentModeCommand(PresentMode mode)
            {
                return PrinterConnection.SetSystemPageValue(SystemPageCommand, (byte)SystemPageOffsetLX910.PresentMode, (byte)mode);
            }
            public byte[] SetPresentOffsetCommand(int presentOffset)
            {
                return PrinterConnection.SetSystemPageValue(SystemPageCommand, (byte)SystemPageOffsetLX910.UserPresentOffset, (byte)presentOffset);
            }
            public byte[] SetPresentOnCountCommand(int presentCount)
            {
                return PrinterConnection.SetSystemPageValue(SystemPageCommand, (byte)SystemPageOffsetLX910.NumLabelsForPresentOnCountOffset, (byte)presentCount);
            }
            public byte[] SetPresentTimerCommand(int secondCount)
            {
                // Sent as one byte; because PresentTimer reports a stored zero as 20, sending 0
                // reads back as 20.
                return PrinterConnection.SetSystemPageValue(SystemPageCommand, (byte)SystemPageOffsetLX910.PresentTime, (byte)secondCount);
            }
            public byte[] SetSuppressAlignmentCommand(bool shouldSuppress)
            {
                // The new mode starts from SystemMode in the last parsed status and changes only
                // bit 0x80, so every other mode bit is written back as last read. Without a prior
                // ParseStatus, those other bits would all be written as zero. For example, mode
                // 0x05 with shouldSuppress false gives 0x85, and mode 0x85 with shouldSuppress
                // true gives 0x05.
                byte newMode;
                if (!shouldSuppress)
                {
                    newMode = (byte)((byte)SystemMode | (byte)SystemModeFlagsLX910.ShowAlignmentNeeded);
                }
                else
                {
                    newMode = (byte)((byte)SystemMode & ~(byte)SystemModeFlagsLX910.ShowAlignmentNeeded);
                }
                return PrinterConnection.SetSystemPageValue(SystemPageCommand, (byte)SystemPageOffsetLX910.SystemModeControlOffset, newMode);
            }
            /// <summary>
            /// Like the alignment flag, only the LoopCreation bit changes and the others are copied
            /// from the last parsed status.
            /// </summary>
            public byte[] SetLoopCreationCommand(bool enable)
            {
                // With a SystemMode of 0x81, enable true gives 0x85 and enable false leaves 0x81.
                var newMode = enable
                    ? (byte)((byte)SystemMode | (byte)SystemModeFlagsLX910.LoopCreation)
                    : (byte)((byte)SystemMode & ~(byte)SystemModeFlagsLX910.LoopCreation);
                return PrinterConnection.SetSystemPageValue(SystemPageCommand, (byte)SystemPageOffsetLX910.SystemModeControlOffset, newMode);
            }
            public byte[] SetTOFModeCommand(TOFSensorType mode)
            {
                return PrinterConnection.SetSystemPageValue(SystemPageCommand, (byte)SystemPageOffsetLX910.TOFMode, (byte)mode);
            }
            public byte[] SetTofOffsetCommand(int topOfFormOffset)
            {
                return PrinterConnection.SetSystemPageValue(SystemPageCommand, (byte)SystemPageOffsetLX910.UserTofOffset, (byte)topOfFormOffset);
            }
            public byte[] SetUsbSerialNumberCommand(string value)
            {
                // Exactly three characters are required, and a null value throws at the Length
                // check. Each character becomes one ASCII byte, with characters outside ASCII
                // replaced by Encoding.ASCII's substitute '?'.
                if (value.Length != 3)
                    throw new ArgumentException("Value cannot be negative");

                var chars = Encoding.ASCII.GetBytes(value);
                return new byte[] { 0x1b, 0x04, 0x0c, chars[0], chars[1], chars[2], 0x00, 0x00 };
            }
            public byte[] StoreFlashPageCommand(int pageNumber)
            {
                return new byte[] { 0x1b, 0x04, 0x11, (byte)pageNumber, 0x00, 0x00, 0x00, 0x00 };
            }
            public byte[] SystemModelOemCommand(byte modelNumber, byte oem, AllowedCartridgeID oemCartridgeID)
            {
                // The cartridge ID is split most significant byte first into positions 5 and 6, so
                // an ID of 0x1234 sends 0x12 then 0x34.
                return new byte[] { 0x1b, 0x04, 0x17, modelNumber, oem, (byte)((int)oemCartridgeID >> 8), (byte)((int)oemCartridgeID & 0xFF), 0 };
            }

            public void WriteStatusData(TextWriter writer)
            {
                // Dumps every field of the stored record, public and non-public, by reflection,
                // one line per field.
                var fields = typeof(LX910Status).GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
                foreach (var field in fields)
                {
                    var value = field.GetValue(_lx910Status);
                    string valueString;
                    var bytes = value as byte[];
                    // Byte arrays are written as space-separated hex without padding, so bytes 1
                    // and 0xAB print as 0x1 0xab; char arrays are joined into plain text.
                    if (bytes != null)
                        // byte[]
                        valueString = bytes.Select(b => String.Format("0x{0:x0}", b)).Aggregate((a, b) => String.Format("{0} {1}", a, b));
                    else if (value is char[])
                    {
                        //char[]
                        valueString = ((char[])value).Select(c => c.ToString()).Aggregate((a, b) => String.Format("{0}{1}", a, b));
                    }
                    else if (value is byte)
                    {
                        //byte
                        var byteValue = (byte)value;
                        // Single values of byte, ushort and uint print as unpadded lowercase hex,
                        // so 255 prints as 0xff.
                        valueString = String.Format("0x{0:x0}", byteValue);
                    }
                    else if (value is ushort)
                    {
                        //ushort
                        var ushortValue = (ushort)value;
                        valueString = String.Format("0x{0:x0}", ushortValue);
                    }
                    else if (value is uint)
                    {
                        //uint
                        var uintValue = (uint)value;
                        valueString = String.Format("0x{0:x0}", uintValue);
                    }
                    else
                    {
                        // default to calling ToString
                        valueString = value.ToString();
                    }
                    // Field names are left-aligned in a 30-character column before the colon.
                    writer.WriteLine("{0, -30}: {1}", field.Name, valueString);
                }
            }
            private static byte[] StructToBytes(LX910Status myStatus)
            {
                var count = Marshal.SizeOf(myStatus);
                var bytes = new byte[count];
                // Copies through a temporary unmanaged buffer of exactly the marshalled size,
                // which is freed before returning.
                var pnt = Marshal.AllocHGlobal(count);
                Marshal.StructureToPtr(myStatus, pnt, true);
                Marshal.Copy(pnt, bytes, 0, count);
                Marshal.FreeHGlobal(pnt);
                return bytes;
            }

        }
        /// <summary>
        /// Sequential layout with Pack=1 places every field directly after the previous one, so the
        /// struct mirrors the reply byte for byte, with StartChar first and EndChar last. With the
        /// default ANSI character set, each char marshals as one byte.
        /// </summary>
        [StructLayout(LayoutKind.Sequential,Pack=1)]
        private struct LX910Status
        {
            public readonly byte StartChar;
            public readonly byte NumMesgBytes;
            public readonly char RecordType;
            public readonly byte RecordNum;
            /// <summary>
            /// SizeConst fixes each array's length after a parse; FirmwareDate and FirmwareVersion
            /// rely on the 16 characters here.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public readonly char[] VersionDate;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public readonly char[] ChecksumFW;
            public readonly byte PGAVersion;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public readonly char[] USBSerialNum;
            public readonly byte ModelNumber;
            public readonly byte OEMID;
            public readonly SystemModeFlagsLX910 SystemMode;
            public readonly byte CartridgeType;
            public readonly char SystemStatus;

            /// <summary>
            /// Three raw bytes, combined into one flag value by Status.ErrorFlags.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public readonly byte[] ErrorFlag;

            public readonly TOFSensorType TOFSensorMode;
            public readonly PresentMode PresMode;
            public readonly byte PresentDelay;
            public readonly sbyte TOFOffset;
            public readonly sbyte HorzOffset;
            public readonly sbyte PresentOffset;
            public readonly sbyte CutterOffset;
            public ushort FactoryTOFOffset;
            public ushort FactoryHorzOffset;
            public ushort FactoryPresentOffset;
            public ushort FactoryCutterOffset;
            public readonly byte TOFSensorCal;
            public readonly byte PaperOutCal;
            public readonly MediaStatusLX910 PaperPresentFlag;
            public readonly byte ClampStatus;
            public ushort CartridgeChanges;
            public ushort MonoCartridgeChanges;
            public uint TotalPrints;
            public uint YellowSpits;
            public uint MagentaSpits;
            public uint CyanMonoSpits;
            public readonly byte FeedSpeed;
            public readonly byte PrintSpeed;
            public readonly byte ReverseFeedSpeed;
            public readonly CartridgeStatus CartridgeStatus;
            public ushort CartridgeChangePos;
            public readonly byte LogIDCart1;
            public readonly byte AlignNeededCart;
            public readonly byte AlignCMYKHorz;
            public readonly byte AlignCMYKVert;
            public readonly byte AlignColorNearBidi;
            public readonly byte AlignColorFarBidi;
            public readonly byte AlignBlackBidi;
            public readonly byte AlignSkew;
            public ushort CartridgeOEMID;
            public ushort CartridgeOEMIDAllowed;
            public readonly byte HorizontalScanEnabled;
            public ushort HorizontalScanOffset;
            public ushort ScannedHorizontalOffset;
            public readonly byte AmbientTemp;
            public readonly byte HeadTemp;
            public readonly byte HeadTSROffset;
            public readonly byte HeadTSRValue;
            public readonly byte CartridgeCurrent;
            public readonly byte TOFSensorValue;
            public readonly byte PaperOutValue;
            public readonly byte AASensorValue;
            public readonly byte AASensorCal;
            public ushort CapTimer;
            public readonly byte PenIdleTime;
            public readonly byte PresentCount;
            public readonly byte JobStatus;
            public readonly byte EndOfRollCheckLength;
            public readonly byte CutterMargin;
            public readonly byte MaxTOFSearchDistance;
            public readonly byte NumLabelsPerWipe;
            public readonly byte SensorLowTOF;
            public readonly byte SensorHighTOF;
            public readonly byte FanOnTime;
            public readonly byte MinLoopCal;
            public readonly byte MidLoopCal;
            public readonly byte MaxLoopCal;
            public readonly sbyte FeedSystemVertical;
            public ushort STMicroFW;
            public readonly byte PaperOutDistance;
            public readonly byte EdgeScanLabels;
            public readonly sbyte VerticalCorrection;

            /// <summary>
            /// No property reads the filler blocks; they hold the later fields at their byte
            /// positions.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public readonly byte[] FillerA;
            public readonly byte TestCycleAVGSpeed;
            public readonly byte TestCyclePWMNominal;
            public readonly byte TestCyclePWMVariation;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)]
            public readonly byte[] FillerB;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
            public readonly byte[] FillerSTMicro;
            public readonly byte Checksum;
            public readonly byte EndChar;
        }
        /// <summary>
        /// Bit 3 has no member, and MediaStatus tests only the presented, at-TOF and paper-in bits.
        /// </summary>
        [Flags]
        internal enum MediaStatusLX910: byte
        {
            PaperIn = 1 << 0,
            PaperAtTOF = 1 << 1,
            TOFCalibrated = 1 << 2,
            PastPORHandling = 1 << 4,
            LabelEdgeFound = 1 << 5,
            TOFBusy = 1 << 6,
            PaperPresented = 1 << 7
        }

        internal enum SystemPageOffsetLX910 : byte
        {
            /// <summary>
            /// Members are byte positions in the system page. A two-byte setting occupies two
            /// positions, so the next member skips one, as from FactoryTofOffset 0x01 to
            /// FactoryHorizontalOffset 0x03.
            /// </summary>
            ReservedByteOffset = 0x00,
            /*!< Provides the corresponding offset path for system reserved Page [ _SYSTEM_RESERVED_BYTE ] (0x00) */
            FactoryTofOffset = 0x01,
            /*!< Provides the corresponding offset path for OEM Factory Tof Offset [ _OEM_FACTORY_TOF_OFFSET ] (0x01) */
            FactoryHorizontalOffset = 0x03,
            /*!< Provides the corresponding offset path for OEM Factory Horizontal Offset [ _OEM_FACTORY_HORZ_OFFSET ] (0x03) */
            FactoryPresentOffset = 0x05,
            /*!< Provides the corresponding offset path for OEM Factory Present Offset [ _OEM_FACTORY_PRES_OFFSET ] (0x05) */
            FactoryCutterOffset = 0x07,
            /*!< Provides the corresponding offset path for OEM Factory Cutter Offset [ _OEM_FACTORY_CUTTER_OFFSET ] (0x07) */
            PenChangePositionOffset = 0x09,
            /*!< Provides the corresponding offset path for Pen Change Position [ _SYSTEM_CHANGE_POS ] (0x09) */
            HorizontalEdgeScanOffset = 0x0B,
            /*!< Provides the corresponding offset path for _HORZ_EDGE_SCAN_OFFSET (0x0B) */
            UserTofOffset = 0x0D,
            /*!< Provides the corresponding offset path for User Tof Offset [ _TOF_OFFSET ] (0x0D) */
            UserHorizontalOffset = 0x0E,
            /*!< Provides the corresponding offset path for User Horizontal Offset [ _HORZ_OFFSET ] (0x0E) */
            UserPresentOffset = 0x0F,
            /*!< Provides the corresponding offset path for User Present Offset [ _PRES_OFFSET ] (0x0F) */
            UserCutterOffset = 0x10,
            /*!< Provides the corresponding offset path for User Cutter Offset [ _CUTTER_OFFSET ] (0x10) */
            PenCapTimer = 0x11,
            /*!< Provides the corresponding offset path for Pen Cap Timer [ _PEN_CAP_TIMER ] (0x11) */
            PresentTime = 0x13,
            /*!< Provides the corresponding offset path for Present Time [ _PRES_TIME ] (0x13) */
            PenIdleMaintenanceTimerOffset = 0x14,
            /*!< Provides the corresponding offset path for Pen Idle Maintenance Timer [ _PEN_IDLE_MAINT_TIMER ] (0x14) */
            FeedForwardSpeedLimit = 0x15,
            /*!< Provides the corresponding offset path for Feed Forward Speed Limit [ _FEED_FORWARD_SPEED_LIMIT ] (0x15) */
            FeedPrintSpeedLimit = 0x16,
            /*!< Provides the corresponding offset path for Feed Print Speed Limit [ _FEED_PRINT_SPEED_LIMIT ] (0x16) */
            FeedReverseSpeedLimit = 0x17,
            /*!< Provides the corresponding offset path for Feed Reverse Speed Limit [ _FEED_REV_SPEED_LIMIT ] (0x17) */
            OemIDForPensAllowedOffset = 0x18,
            /*!< Provides the corresponding offset path for OEM ID for Pens Allowed [ _OEM_ID_FOR_PENS_ALLOWED ] (0x18) */
            NumLabelsForPresentOnCountOffset = 0x1A,
            /*!< Provides the corresponding offset path for Number of Labels Start Present On Time [ _NUM_LABELS_FOR_PRESENT_ON_COUNT ] (0x1A) */
            SystemModeControlOffset = 0x1B,
            /*!< Provides the corresponding offset path for System Mode Control [ _SYSTEM_MODE ] (0x1B) */
            CutterMarginForOverBleed = 0x1C,
            /*!< Provides the corresponding offset path for Cutter Margin for Over Bleed [ _CUTTER_MARGIN ] (0x1C) */
            HorizontalEdgeSkipCount = 0x1D,
            /*!< Provides the corresponding offset path for _HORZ_EDGE_SKIP_COUNT (0x1D) */
            MaximumLabelLengthForTOFSearchOffset = 0x1E,
            /*!< Provides the corresponding offset path for Maximum Label Length for TOF Search [ _MAX_TOF_SEARCH_DIST ] (0x1E) */
            NumLabelsPerPenWipeOffset = 0x1F,
            /*!< Provides the corresponding offset path for Number of Labels per Pen Wipe [ _NUM_LABELS_PER_PEN_WIPE ] (0x1F) */
            PresentMode = 0x20,
            /*!< Provides the corresponding offset path for Present Mode [ _PRESENT_MODE ] (0x20) */
            TOFMode = 0x21,
            /*!< Provides the corresponding offset path for TOF Mode [ _TOF_SENSOR_MODE ] (0x21) */
            HorizontalLabelEdgeScanEnable = 0x22,
            /*!< Provides the corresponding offset path for Horizontal Label Edge Scan Enable [ _HORZ_SCAN_ENABLE ] (0x22) */
            FanOnTime = 0x23,
            /*!< Provides the corresponding offset path for _FAN_ON_TIME (0x23) */
            PrintFeedRateAdjustment = 0x24,
            /*!< Provides the corresponding offset path for Print Feed Rate Adjustment [ _FEED_SYSTEM_FRHH ] (0x24) */
            PaperoutcheckDistance = 0x25,
            /*!< Provides the corresponding offset path for Paper out check Distance [ _PAPER_OUT_DISTANCE ] (0x25) */
            PageLengthVerticalFeedAdjustment = 0x26,
            /*!< Provides the corresponding offset path for Page Length Vertical Feed Adjustment [ _VERTICAL_CORRECTION ] (0x26) */
            InkLowLevel0 = 0x27,
            /*!< Provides the corresponding offset path for Ink Low Level 0 [ _INK_LOW_LEVEL_0 ] (0x27) */
            InkLowLevel1 = 0x29,
            /*!< Provides the corresponding offset path for Ink Low Level 1 [ _INK_LOW_LEVEL_1 ] (0x29) */
            InkLowLevel2 = 0x2B,
            /*!< Provides the corresponding offset path for Ink Low Level 2 [ _INK_LOW_LEVEL_2 ] (0x2B) */
            InkLowLevel3 = 0x2D,
            /*!< Provides the corresponding offset path for Ink Low Level 3 [ _INK_LOW_LEVEL_3 ] (0x2D) */
            ReservedArea = 0x2F
            /*!< Provides the corresponding offset path for Reserved Area [ _EEPROM_SIZE-1 ] (0x2F) */
        }
        /// <summary>
        /// Bits 15 to 17 have no member, so ErrorList never reports them; every member fits in the
        /// 24 bits that Status.ErrorFlags assembles.
        /// </summary>
        [Flags]
        internal enum ErrorFlagsLX910 : int
        {
            None = 0,
            PaperOut = 1 << 0,                  //Paper out of printer table.
            InkLow = 1 << 1,                    //Ink is low.  
            TofEdgeSensingError = 1 << 2,       //Can't locate TOF edge.
            InkEmpty = 1 << 3,                  //System not allowed to print.  Immediately pauses the job.
            CarrierStall = 1 << 4,              //The vertical positioning carrier motor stalled.
            CutterError = 1 << 5,               //Error running the cutter system.
            PenTypeError = 1 << 6,              //The wrong type of pen was detected.
            FeedStall = 1 << 7,                 //The horizontal feed servo stalled.
            CarrierServoError = 1 << 8,         //The carrier servo is not free to move.
            EndOfRoll = 1 << 9,                 //There wasn't enough paper to finish a job.  Pauses the job.
            PenDataError = 1 << 10,             //Error accessing the data stored on the pen.
            PrintImageOutOfBounds = 1 << 11,    //The incoming data exceeds the size of the printer's print zone.
            AmbientTempOutOfRange = 1 << 12,    //The ambient temperature was too out of range.
            PenShort = 1 << 13,                 //A partial connecction to the pen was made.
            ModelNumberError = 1 << 14,         //The model number is not stored correctly.  This error brings the printer offline.
            WiperError = 1 << 18,
            STMicroError = 1 << 19
        }
        /// <summary>
        /// Bits 0x08 and 0x40 have no member. The mode setters still preserve them, because they
        /// change only one bit of the last read mode.
        /// </summary>
        [Flags]
        private enum SystemModeFlagsLX910 : byte
        {
            CutterSystem = 0x01,
            FeedPrintLength = 0x02,
            LoopCreation = 0x04,
            InitFeedOnPOR = 0x10,
            DoCutOnFirstTOFEdge = 0x20,
            ShowAlignmentNeeded = 0x80
        }
        /// <summary>
        /// Backed by int; Status.SystemStatus converts the raw status character to it. CurrentState
        /// has no case for the Unknown member and reaches SystemStatus.Unknown only through its
        /// default branch.
        /// </summary>
        internal enum SystemStatusLX910
        {
            Idle = 73,
            /*!< Provides the corresponding value for 'Idle' i.e. [8*9] (0x49) */
            Busy = 66,
            /*!< Provides the corresponding value for 'Busy' i.e. [4*16+2] (0x42) */
            Printing = 80,
            /*!< Provides the corresponding value for 'Printing' i.e. [5*16] (0x50) */
            Paused = 87,
            /*!< Provides the corresponding value for 'Paused' i.e. [5*16+7] (0x57) */
            PowerUpCycle = 88,
            /*!< Provides the corresponding value for 'PowerUp Cycle' i.e. [5*16+8] (0x58) */
            Unknown = 89
            /*!< Provides the corresponding value for 'Unknown' i.e. [5*16+9] (0x59) */
        }
        #endregion
    }
}
