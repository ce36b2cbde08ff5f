/*
 * Defines the status contracts a printer model implements. IPrinterStatus joins six narrower
 * status interfaces and adds the command byte arrays for factory defaults, the system page, status
 * requests and the USB serial number. ParseStatus fills the status from a received buffer, and
 * bytesReceived says how much of that buffer holds data. IProductionStatus carries speed,
 * pulse-width and offset values, and IStatisticStatus carries the ink spit and print counters.
 */
using System;

namespace PrinterLibrary
{
    public interface IPrinterStatus : IHC11Status, IAlignmentStatus, ILabelFeedStatus, ICartridgeStatus, IStatisticStatus, IDeviceInfoStatus
    {
        byte[] ResetFactoryDefaultCommand { get; }
        byte[] SetFactoryDefaultCommand { get; }
        int Size { get; }
        byte[] SystemPageCommand { get; }
        void ParseStatus(byte[] byteStatus, int bytesReceived, bool FixEndian);
        byte[] RequestStatusCommand(byte type);
        byte[] SetUsbSerialNumberCommand(string value);
        string Usb { get; }
    }

    public interface IProductionStatus
    {
        byte AverageSpeed { get; }
        byte[] CarrierMechanismTestCommand { get; }
        byte[] FeedMechanismTestCommand { get; }
        byte[] ClearChangeCountsCommand { get; }
        /// <summary>
        /// Both setters take an sbyte, so an adjustment can be negative as well as positive.
        /// </summary>
        byte[] SetVerticalFrhhCommand(sbyte value);
        byte[] SetHorizontalFrhhCommand(sbyte value);
        byte NominalPWM { get; }
        byte VariationPWM { get; }
        sbyte FrhhVertical { get; }
        sbyte FrhhHorizontal { get; }
    }

    public interface IStatisticStatus
    {
        ulong CyanSpitsUsed { get; }
        ulong MagentaSpitsUsed { get; }
        UInt32 TotalPrints { get; }
        ulong YellowSpitsUsed { get; }
    }
}
