/*
 * Gives fixed, known status values through the cartridge, label feed and statistics status
 * interfaces. Each class returns constants, except ink-jet spit usage, which is one random count
 * drawn at construction. Every other member throws NotImplementedException when accessed. The only
 * state the classes share is the static generator in the ink-jet class. None of them needs a call
 * order, because nothing is parsed or updated after construction.
 */
using System;

namespace PrinterLibrary {
  /// <summary>
  /// Only SpitsUsed, CartridgeChanges and CartridgeID return values; every other member throws
  /// NotImplementedException, so code exercised with this class must read just those three.
  /// </summary>
  public class MockInkJetStatus : ICartridgeStatus {
    /// <summary>
    /// One shared generator for all instances, so mocks built in quick succession still get
    /// different counts.
    /// </summary>
    private static readonly Random rnd = new Random();
    /// <summary>
    /// Assigned once in the constructor and never changed, so repeated reads on one instance agree
    /// while separate instances usually report different counts.
    /// </summary>
    public ulong SpitsUsed { get; }
    public MockInkJetStatus() {
      // Next's upper bound is exclusive, so the result is a whole multiple of 100000 from
      // 200,000,000 to 349,900,000. The cast to ulong comes before the multiply so the product is
      // computed in 64 bits.
      SpitsUsed = (ulong)rnd.Next(2000, 3500) * 100000;
    }
    /// <summary>
    /// Throwing getters fail on any read, so code that reflects over and reads every property of
    /// this object, such as a property dump or grid, will throw here.
    /// </summary>
    public bool AlignmentNeededSet => throw new NotImplementedException();

    public AllowedCartridgeID AllowedCartridgeOemID => throw new NotImplementedException();

    public bool CanChangeCartridge => throw new NotImplementedException();

    /// <summary>
    /// Constant 12 whatever SpitsUsed holds, so the two values are not related to each other.
    /// </summary>
    public ushort CartridgeChanges => 12;

    /// <summary>
    /// Fixed cartridge id, so report and lookup code always sees the same cartridge type when
    /// testing.
    /// </summary>
    public LogicalCartridgeID CartridgeID => LogicalCartridgeID.CartridgeJunoColor;

    public bool HasCartridge => throw new NotImplementedException();

    public AllowedCartridgeID InstalledCartridgeOemID => throw new NotImplementedException();

    public int PagesBetweenMaintenanceWipes => throw new NotImplementedException();

    public ushort PenCapTimeout => throw new NotImplementedException();

    public int SecondsBetweenMaintenanceSpits => throw new NotImplementedException();

    public bool SuppressAlignmentNeeded => throw new NotImplementedException();

    /// <summary>
    /// All command builders throw rather than returning bytes, so no cartridge setting can be
    /// written or changed through this class.
    /// </summary>
    public byte[] SetInkLow0Command(long numberOfSpits) {
      throw new NotImplementedException();
    }

    public byte[] SetInkLow1Command(long numberOfSpits) {
      throw new NotImplementedException();
    }

    public byte[] SetMaintenanceSpitsCommand(int secondFrequency) {
      throw new NotImplementedException();
    }

    public byte[] SetMaintenanceWipesCommand(int pageFrequency) {
      throw new NotImplementedException();
    }

    public byte[] SetPenCapTimerCommand(int secondTimeout) {
      throw new NotImplementedException();
    }

    public byte[] SetSuppressAlignmentCommand(bool shouldSuppress) {
      throw new NotImplementedException();
    }
  }

  /// <summary>
  /// Only the cutter, horizontal, present and top-of-form offsets, IsCutterModel, PresentCount,
  /// PresentMode and TOFSensorMode return values; the rest throw NotImplementedException.
  /// </summary>
  public class MockLabelFeedStatus : ILabelFeedStatus {
    public byte AASensorCalibration => throw new NotImplementedException();
    public byte AASensorValue => throw new NotImplementedException();
    public byte AverageSpeed => throw new NotImplementedException();
    public byte[] CarrierMechanismTestCommand => throw new NotImplementedException();
    /// <summary>
    /// Fixed signed offsets (7, 22, 18, 35) let tests check offset handling against known numbers.
    /// </summary>
    public sbyte CutterOffset => 7;
    public byte CutterOffsetOffset => throw new NotImplementedException();
    public ushort FactoryCutterOffset => throw new NotImplementedException();
    public ushort FactoryHorzOffset => throw new NotImplementedException();
    public ushort FactoryPresentOffset => throw new NotImplementedException();
    public ushort FactoryTOFOffset => throw new NotImplementedException();
    public byte[] FeedMechanismTestCommand => throw new NotImplementedException();
    public byte[] FeedPaperCommand => throw new NotImplementedException();
    public sbyte HorzOffset => 22;
    public byte HorzOffsetOffset => throw new NotImplementedException();
    public bool IsCutterModel => true;
    public byte[] LoopCalibrationCommand => throw new NotImplementedException();
    public byte MaxLoopCalibration => throw new NotImplementedException();
    public byte MidLoopCalibration => throw new NotImplementedException();
    public byte MinLoopCalibration => throw new NotImplementedException();
    public byte[] MoveTagCommand => throw new NotImplementedException();
    public byte NominalPWM => throw new NotImplementedException();
    public byte PaperOutCalibration => throw new NotImplementedException();
    public byte[] PaperOutCalibrationCommand => throw new NotImplementedException();
    public byte PaperOutSensorValue => throw new NotImplementedException();
    /// <summary>
    /// Fixed at 5 and paired with PresentMode.PresentAfterNoActivity; because the present setters
    /// throw, these two values cannot be altered.
    /// </summary>
    public byte PresentCount => 5;
    public PresentMode PresentMode => PresentMode.PresentAfterNoActivity;
    public sbyte PresentOffset => 18;
    public byte PresentOffsetOffset => throw new NotImplementedException();
    public byte PresentTimer => throw new NotImplementedException();
    public byte[] ResetFactoryDefaultCommand => throw new NotImplementedException();
    public byte[] SetFactoryDefaultCommand => throw new NotImplementedException();
    public int Size => throw new NotImplementedException();
    public byte[] SystemPageCommand => throw new NotImplementedException();
    public sbyte TOFOffset => 35;
    public byte TOFOffsetOffset => throw new NotImplementedException();
    public byte TOFSensorCalibration => throw new NotImplementedException();
    public TOFSensorType TOFSensorMode => TOFSensorType.ThroughMode;
    public byte[] ToggleCutterCommand => throw new NotImplementedException();
    public string Usb => throw new NotImplementedException();
    public byte VariationPWM => throw new NotImplementedException();
    /// <summary>
    /// Throws, so no member is ever filled from a received status buffer; the constant getters are
    /// the only source of values.
    /// </summary>
    public void ParseStatus(byte[] byteStatus, int bytesReceived, bool FixEndian) {
      throw new NotImplementedException();
    }
    /// <summary>
    /// Like every Set command here, throws instead of building bytes, so the fixed offsets above
    /// stay as they are for the instance's lifetime.
    /// </summary>
    public byte[] SetCutterOffsetCommand(int cutterOffset) {
      throw new NotImplementedException();
    }

    public byte[] SetFactoryCutterOffsetCommand(int cutterOffset) {
      throw new NotImplementedException();
    }

    public byte[] SetFactoryHorizontalOffsetCommand(int horizontalOffset) {
      throw new NotImplementedException();
    }

    public byte[] SetFactoryPresentOffsetCommand(int presentOffset) {
      throw new NotImplementedException();
    }

    public byte[] SetFactoryTofOffsetCommand(int topOfFormOffset) {
      throw new NotImplementedException();
    }

    public byte[] SetHorizontalOffsetCommand(int horizontalOffset) {
      throw new NotImplementedException();
    }

    public byte[] SetPresentModeCommand(PresentMode mode) {
      throw new NotImplementedException();
    }

    public byte[] SetPresentOffsetCommand(int presentOffset) {
      throw new NotImplementedException();
    }

    public byte[] SetPresentOnCountCommand(int numLabels) {
      throw new NotImplementedException();
    }
    public byte[] SetPresentTimerCommand(int seconds) {
      throw new NotImplementedException();
    }

    public byte[] SetTOFModeCommand(TOFSensorType mode) {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Explicit interface implementation, because the interface also has a MoveTagCommand property
    /// of the same name. It is only reachable through an ILabelFeedStatus reference.
    /// </summary>
    byte[] ILabelFeedStatus.MoveTagCommand(short dwBySteps) {
      throw new NotImplementedException();
    }

    public byte[] SetTofOffsetCommand(int topOfFormOffset) {
      throw new NotImplementedException();
    }

    public byte[] SetUsbSerialNumberCommand(string value) {
      throw new NotImplementedException();
    }
  }

  /// <summary>
  /// Fixed statistics counters. The values never change, so PrinterStatistics driven by this mock
  /// records no growth in pages or spits between updates.
  /// </summary>
  public class MockStatisticStatus : IStatisticStatus {
    /// <summary>
    /// Each colour has its own value (35,000,000, 45,000,000 and 55,000,000), so a mix-up between
    /// colour channels shows up as a different number.
    /// </summary>
    public ulong CyanSpitsUsed => 35000000;

    public ulong MagentaSpitsUsed => 45000000;

    /// <summary>
    /// A PrinterStatistics built on this class sets ResetCountFrom to 550, so PrintsSinceReset
    /// gives 550 - 550 = 0 unless the printer is offline, in which case it also returns 0.
    /// </summary>
    public uint TotalPrints => 550;

    public ulong YellowSpitsUsed => 55000000;
  }


}
