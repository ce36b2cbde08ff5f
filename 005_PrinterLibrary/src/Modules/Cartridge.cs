using PrinterLibrary.Statistics;
using System;

namespace PrinterLibrary.Modules
{
    public interface ICartridgeValue
    {
        CartridgeType Brand { get; }
        UInt64 MaxSpitCount { get; }
        double PercentAtEmpty { get; }
        InkJetType Type { get; }
    }

    public interface IMedia
    {
        CartridgeType Brand { get; }
        double PercentRemaining { get; }

        double Cost { get; set; }
        /// <summary>
        /// Cost figures are scaled by the job passed in.
        /// </summary>
        double CostPerPage(PrintJob job);
        int PagesFromFull(PrintJob job);
        int PagesRemaining(PrintJob job);
    }

    public enum InkJetType
    {
        Ink,
        Pigment
    }
    /// <summary>
    /// Backed by int; the order sets the stored values, Normal = 0 through InkEmpty = 4.
    /// </summary>
    public enum CartridgeState : int { Normal, Invalid, Missing, InkLow, InkEmpty }
}
