/*
 * Turns raw cartridge status into states, ink levels and per-job costs. ICartridgeStatus supplies
 * live counters from the printer, and ICartridgeValue supplies fixed limits such as MaxSpitCount.
 * Ink left is the share of MaxSpitCount not yet used. A job is measured by the spits of its most
 * used colour, and that measure drives pages per cartridge and cost per page. The setters send
 * command bytes built by the status object through the connection. Cost is kept in Statistics,
 * which must be assigned before Cost is written.
 */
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
        double CostPerPage(PrintJob job);
        int PagesFromFull(PrintJob job);
        int PagesRemaining(PrintJob job);
    }

    public enum InkJetType
    {
        Ink,
        Pigment
    }
    public enum CartridgeState : int { Normal, Invalid, Missing, InkLow, InkEmpty }

    /// <summary>
    /// The ink cartridge: its state, ink left, maintenance settings and costs per job.
    /// </summary>
    public class Cartridge : PrinterModule<ICartridgeStatus>, IMedia
    {
        /// <summary>
        /// Cost of a cartridge until the user enters one.
        /// </summary>
        public const double DefaultCost = 74.95;

        /// <summary>
        /// Share of ink left below which the cartridge shows as low.
        /// </summary>
        private const double InkLowShare = 0.15;

        /// <summary>
        /// Fixed limits for this kind of cartridge. MaxSpitCount is the spit count of a full
        /// cartridge, and PercentAtEmpty is the share of ink left that counts as empty.
        /// </summary>
        private readonly ICartridgeValue _value;

        public Cartridge(ICartridgeStatus status, IPrinterConnection connection, ICartridgeValue value)
            : base(status, connection)
        {
            _value = value;
        }

        public CartridgeType Brand => _value.Brand;

        /// <summary>
        /// Checks run in a set order, so the first match wins. A cartridge with the wrong OEM ID
        /// and no ink reports Invalid, not InkEmpty. Both thresholds are shares from 0 to 1: with
        /// PercentAtEmpty 0.05, a share of 0.10 is InkLow.
        /// </summary>
        public CartridgeState CartridgeState
        {
            get
            {
                if (!Status.HasCartridge) return CartridgeState.Missing;
                if (Status.InstalledCartridgeOemID != Status.AllowedCartridgeOemID) return CartridgeState.Invalid;
                if (PercentRemaining <= _value.PercentAtEmpty) return CartridgeState.InkEmpty;
                if (PercentRemaining <= InkLowShare) return CartridgeState.InkLow;
                return CartridgeState.Normal;
            }
        }

        /// <summary>
        /// The user's cost of a cartridge, kept with the printer's statistics.
        /// </summary>
        public double Cost
        {
            // Reading falls back to DefaultCost while Statistics is unset, but writing needs
            // Statistics to be assigned.
            get => Statistics?.UserCartridgeCost ?? DefaultCost;
            set => Statistics.UserCartridgeCost = value;
        }

        public int NumCartridgeChanges => Status.CartridgeChanges;

        /// <summary>
        /// Reports a need only when the printer flags one and the user has not suppressed it.
        /// </summary>
        public bool NeedsAlignment => Status.AlignmentNeededSet && !Status.SuppressAlignmentNeeded;

        public int PagesBetweenMaintenanceWipes => Status.PagesBetweenMaintenanceWipes;

        /// <summary>
        /// Clamped to the range 0 to 1. For example, 250,000 of 1,000,000 spits used gives 0.75,
        /// and a count past MaxSpitCount gives 0.
        /// </summary>
        public double PercentRemaining => Math.Max(0, Math.Min(1, 1 - (double)Status.SpitsUsed / _value.MaxSpitCount));

        public int SecondsBetweenMaintenanceSpits => Status.SecondsBetweenMaintenanceSpits;

        public bool SuppressAlignmentNeeded => Status.SuppressAlignmentNeeded;

        internal PrinterStatistics Statistics { get; set; }

        public double CostPerPage(PrintJob job)
        {
            return Cost * SharePerPage(job);
        }

        public int PagesFromFull(PrintJob job)
        {
            var spits = JobSpits(job);
            // Scales the job's page count to a whole cartridge. Ten pages using 20,000 spits with
            // MaxSpitCount 1,000,000 gives 1,000,000 × 10 / 20,000 = 500 pages. A job with no
            // spits gives 0 rather than dividing by zero.
            return spits > 0 ? (int)((double)_value.MaxSpitCount * job.PageCount / spits) : 0;
        }

        public int PagesRemaining(PrintJob job)
        {
            // The cast truncates, so 500 full-cartridge pages at 0.75 left gives 375.
            return (int)(PagesFromFull(job) * PercentRemaining);
        }

        public void SetPagesBetweenMaintenanceWipes(int pages)
        {
            // The result of Send is dropped here, while SetSuppressAlignmentNeeded returns it.
            Connection.Send(Status.SetMaintenanceWipesCommand(pages));
        }

        public void SetSecondsBetweenMaintenanceSpits(int seconds)
        {
            Connection.Send(Status.SetMaintenanceSpitsCommand(seconds));
        }

        public bool SetSuppressAlignmentNeeded(bool shouldSuppress)
        {
            return Connection.Send(Status.SetSuppressAlignmentCommand(shouldSuppress));
        }

        /// <summary>
        /// Share of a cartridge one page of the job used, by its most used colour.
        /// </summary>
        private double SharePerPage(PrintJob job)
        {
            // A job with no pages uses nothing per page, and this check avoids dividing by zero.
            if (job.PageCount == 0) return 0;
            // With 20,000 spits, MaxSpitCount 1,000,000 and 10 pages, this gives 0.002 of a
            // cartridge per page. At a cost of 74.95, that makes CostPerPage about 0.15.
            return (double)JobSpits(job) / _value.MaxSpitCount / job.PageCount;
        }

        private static ulong JobSpits(PrintJob job)
        {
            // The cartridge is measured by whichever colour the job used most.
            return Math.Max(job.CyanSpitCount, Math.Max(job.MagentaSpitCount, job.YellowSpitCount));
        }
    }
}
