/*
 * Snapshot of the time, total prints and print-head spits at construction. The monitor subtracts
 * two snapshots to get per-poll deltas.
 */
using System;

using Torlafen.Print.Modules;

namespace Torlafen.Print.Statistics
{
	internal class PrinterRecord
	{
		public PrinterRecord(IHavePrintHead printer)
		{
			TimeStamp = DateTime.Now;
			Prints = ((IHaveDeviceInfo)printer).DeviceInfo.TotalPrints;
			SpitsUsed = printer.PrintHead.SpitsUsed;
		}

		internal PrinterRecord()
		{
			Prints = 0;
			SpitsUsed = new SpitsObject(0L, 0L, 0L);
			TimeStamp = DateTime.Now;
		}

		public int Prints { get; set; }

		public SpitsObject SpitsUsed { get; set; }

		public DateTime TimeStamp { get; set; }
	}
}
