using System;
using PrinterLibrary;
using PrinterLibrary.Statistics;

namespace PrintHub.ViewModel
{
    /// <summary>
    /// A finished job as the cost report shows it: its pages, time and what it cost.
    /// </summary>
    public class PrintJobWrapper
    {
        public PrintJobWrapper(PrintJob job)
        {
            Job = job;
        }

        /// <summary>
        /// The share of a cartridge one print used.
        /// </summary>
        public InkShare CartridgeUsedPerPrint => new InkShare(PrintsPerCartridge == 0 ? 0 : 1.0 / PrintsPerCartridge);

        public double CostPerPage => PrinterUsed?.Cartridge.CostPerPage(Job) ?? 0;

        public PrintJob Job { get; }

        public string JobName => Job.JobName;

        public int PageCount => (int)Job.PageCount;

        public ITorlafenPrinter PrinterUsed => Job.PrinterUsed;

        public int PrintsPerCartridge => PrinterUsed?.Cartridge.PagesFromFull(Job) ?? 0;

        public TimeSpan TimeElapsed => Job.TimeElapsed;

        public class InkShare
        {
            public InkShare(double maximum)
            {
                Maximum = maximum;
            }

            /// <summary>
            /// The share of the most used colour.
            /// </summary>
            public double Maximum { get; }
        }
    }
}
