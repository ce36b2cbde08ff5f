/*
 * Attributes printer activity to print jobs by taking snapshots of the clock, total prints and
 * spits, and crediting the difference between consecutive snapshots to the active job. The
 * constructor polls once and then polls again on every printer StatusChanged event. Each poll
 * first credits counters to the current ActiveJob and then refreshes the queue, which may switch
 * or clear ActiveJob. Jobs that become active are kept in a saved list, newest first.
 */
using ElreVel.Collections;
using ElreVel.Logging;
using Torlafen.Print.Modules;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Torlafen.Print.Statistics
{
	public class PrintJobMonitor
	{
		private SynchronizedList<PrintJob> _queuedJobs;
		/// <summary>
		/// Null until a poll finds a queue head different from ActiveJob; it then stores
		/// ActiveJob's page count, and the switch waits for that count to grow. For example, it
		/// stores 4, and a later poll that sees 5 switches.
		/// </summary>
		private int? LastPageCount = null;
		private IList<PrintJob> _savedJobs;

		/// <summary>
		/// The explicit casts to ITorlafenPrinter throw InvalidCastException if the printer does
		/// not implement it.
		/// </summary>
		public PrintJobMonitor(IHavePrintHead printer) : this(printer, ((ITorlafenPrinter)printer).QueueController, new NullTracer())
		{
		}

		internal PrintJobMonitor(IHavePrintHead printer, IQueueController queue) : this(printer, queue, new NullTracer())
		{
		}

		/// <summary>
		/// Counts consecutive polls with an active job, an empty queue and a ready printer.
		/// </summary>
		private int IdleCount { get; set; } = 0;
		internal PrintJobMonitor(IHavePrintHead printer, IQueueController queue, ITrace trace)
		{
			Printer = printer ?? throw new ArgumentNullException(nameof(printer));
			Queue = queue ?? throw new ArgumentNullException(nameof(queue));
			Trace = trace;
			_queuedJobs = new SynchronizedList<PrintJob>();
			_savedJobs = new List<PrintJob>();
			// Baseline snapshot, so the first delta is measured from construction.
			PreviousData = new PrinterRecord(Printer);

			MonitorChanges();
			((ITorlafenPrinter)Printer).StatusChanged += Printer_StatusChanged;
		}

		public PrintJob ActiveJob { get; set; }

		/// <summary>
		/// Gets the collection of jobs in the queue.
		/// This could be locked, do not enumerate within the scope of a job.
		/// </summary>
		public IEnumerable<PrintJob> QueuedJobs => _queuedJobs;

		/// <summary>
		/// Gets the collection of saved jobs.
		/// This could be locked, do not enumerate within the scope of a job.
		/// </summary>
		public IEnumerable<PrintJob> SavedJobs => _savedJobs;

		public IHavePrintHead Printer { get; }

		private PrinterRecord PreviousData { get; set; }

		private IQueueController Queue { get; }

		private ITrace Trace { get; }

		/// <summary>
		/// Replaces the list with the loaded jobs, then re-inserts the previous entries at the
		/// front, last one first, so their order is kept. For example, old [A,B] and loaded [X,Y]
		/// become [A,B,X,Y].
		/// </summary>
		public void LoadSavedJobs(IEnumerable<PrintJob> jobs)
		{
			IList<PrintJob> tempOldJobs = new List<PrintJob>(SavedJobs);
			_savedJobs = new List<PrintJob>(jobs);
			for (var i = tempOldJobs.Count; i > 0; i--)
			{
				AddJob(tempOldJobs[i - 1]);
			}
		}

		/// <summary>
		/// Inserts at the front and drops at most one entry from the end once the count exceeds
		/// five.
		/// </summary>
		private void AddJob(PrintJob newJob)
		{
			_savedJobs.Insert(0, newJob);
			if (_savedJobs.Count > 5)
			{
				_savedJobs.RemoveAt(_savedJobs.Count - 1);
			}
		}

		private void MonitorActiveJobChange()
		{
			//Get the current queue.
			MonitorPrintQueue();
			var basedOnQueue = QueuedJobs.FirstOrDefault();
			if (basedOnQueue != null && ActiveJob == null)
			{
				Trace.Info($"PrintJobMonitor: No Active Job, start tracking first job in queue={basedOnQueue}");
				// The first queued job becomes active immediately when nothing is tracked.
				SetActiveJob(basedOnQueue);
			}
			else if (basedOnQueue != null && ActiveJob != basedOnQueue)
			{
				// The inequality is a reference comparison, because PrintJob does not overload ==.
				if (!LastPageCount.HasValue) 
				{
					Trace.Info($"PrintJobMonitor: Not Tracking current job end of Queue lifeCycle. Start at {((ITorlafenPrinter)Printer).DeviceInfo.TotalPrints}");
					LastPageCount = ActiveJob.PageCount;
				}
				else if (ActiveJob.PageCount > LastPageCount.Value)
				{
					Trace.Info($"PrintJobMonitor: Previous Job in end of Queue lifecycle has increased from {LastPageCount.Value} to {ActiveJob.PageCount}, queueing next job.");
					SetActiveJob(basedOnQueue);
				}
				// Returning here leaves IdleCount unchanged.
				return;
			}
			else if (ActiveJob != null 
				&& basedOnQueue == null
				&& ((ITorlafenPrinter)Printer).CurrentState == Common.SystemStatus.PrinterReady)
			{
				// The first two idle polls only count, and the third clears ActiveJob.
				if (++IdleCount < 3) return;
				Trace.Info("PrintJobMonitor: No jobs in queue to track and printer is idle. Resetting Active Job.");
				SetActiveJob(null);
				return;
			}
			else
			{
				// Any other poll breaks the run of idle polls.
				IdleCount = 0;
			}
		}

		private void MonitorChanges()
		{
			// While powering up, nothing is polled and PreviousData stays old, so the next delta
			// also covers this period.
			if (((ITorlafenPrinter)Printer).CurrentState == Common.SystemStatus.PoweringUp)
			{
				Trace.Info("PrintJobMonitor: Printer in power up cycle, ignore state.");
				return;
			}

			MonitorCurrentJobData();
			MonitorActiveJobChange();
		}

		private void MonitorCurrentJobData()
		{
			var currentData = new PrinterRecord(Printer);

			Trace.Verbose($"PrintJobMonitor: Monitor current data. {Environment.NewLine}TimeStamp={currentData.TimeStamp}, Prints={currentData.Prints}, Spits={currentData.SpitsUsed}");
			//Report spits change
			if (ActiveJob != null)
			{
				// If any channel's spit counter went down, the baseline spits take the current
				// value, so the spit delta is zero rather than negative. Time and prints are still
				// measured from the old snapshot.
				if (currentData.SpitsUsed.Cyan < PreviousData.SpitsUsed.Cyan ||
				   currentData.SpitsUsed.Magenta < PreviousData.SpitsUsed.Magenta ||
				   currentData.SpitsUsed.Yellow < PreviousData.SpitsUsed.Yellow)
				{
					Trace.Info($"PrintJobMonitor: Previous data={PreviousData.SpitsUsed} greater than current, resetting to current data={currentData.SpitsUsed}, accuracy may be lost.");
					PreviousData.SpitsUsed = currentData.SpitsUsed;
				}
				ActiveJob.RecordUpdate(
					currentData.TimeStamp - PreviousData.TimeStamp,
					currentData.Prints - PreviousData.Prints,
					currentData.SpitsUsed - PreviousData.SpitsUsed
				);
			}
			// The snapshot is replaced even with no active job, so activity between jobs is never
			// credited later.
			PreviousData = currentData;
		}

		private void MonitorPrintQueue()
		{
			Queue.Update();
			Trace.Verbose("PrintJobMonitor: monitor Queue changes.");
			_queuedJobs.CopyChanges(
				Queue.QueuedJobs,
				obj => new PrintJob(obj),
				(job) => new SynchPrintJob(job.JobName, job.JobIdentifier));
		}

		private void Printer_StatusChanged(object sender, EventArgs e)
		{ 
			Trace.Verbose("PrintJobMonitor: Status Changed, monitoring print status.");
			MonitorChanges();
			Trace.Verbose("PrintJobMonitor: print status monitor complete.");
		}

		/// <summary>
		/// Clearing also resets the page-count and idle tracking.
		/// </summary>
		private void SetActiveJob(PrintJob job)
		{
			if (job == null)
			{
				ActiveJob = null;
				LastPageCount = null;
				IdleCount = 0; // Just to be safe.
				return;
			}
			// IndexOf matches by name and identifier, so a returning job reuses its saved instance
			// and its totals keep accumulating.
			var foundIndex = _savedJobs.IndexOf(job);
			if (foundIndex < 0)
			{
				ActiveJob = job;
				AddJob(job);
				LastPageCount = null;
				IdleCount = 0;
			}
			else
			{
				ActiveJob = _savedJobs.ElementAt(foundIndex);
				LastPageCount = null;
				IdleCount = 0;
			}
		}
	}
}
