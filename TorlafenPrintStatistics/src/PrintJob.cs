using Torlafen.Print.Modules;

using System;
using System.Diagnostics;
using System.Printing;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Torlafen.Print.Statistics
{
	/// <summary>
	/// Tracks the current print job status
	/// </summary>
	/// <remarks>
	/// Based on standard print status which are very confusing
	/// https://msdn.microsoft.com/en-us/library/system.printing.printjobstatus%28v=vs.100%29.aspx#Remarks
	/// 
	/// A finished job will return 384/Retained, and then another job can come in, token id can reset to 1 again.
	/// </remarks>
	public enum JobState
	{
		Queued,
		Printing,
		Cancelled,
		Finished,
	}


	/// <summary>
	/// Jobs are matched on both name and identifier because the queue can reuse an identifier once
	/// a job is retained.
	/// </summary>
	[DebuggerDisplay("{JobName} - {JobIdentifier}")]
	public class PrintJob : IXmlSerializable
	{

		/// <summary>
		/// Event raised when a job's registry information is updated
		/// </summary>
		public event EventHandler JobUpdated;

		/// <summary>
		/// Gets the current job state report
		/// </summary>
		public JobState CurrentState { get; private set; }

		/// <summary>
		/// JobName to distinguish between recurring jobName
		/// </summary>
		public string JobName { get; private set; } = "";

		/// <summary>
		/// Gets the current job identifier
		/// </summary>
		public Int32 JobIdentifier { get; private set; }

		/// <summary>
		/// Gets the number of pages in the job
		/// </summary>
		public int PageCount { get; private set; }

		/// <summary>
		/// Gets the time spent printing the job
		/// </summary>
		public TimeSpan TimeElapsed { get; private set; }

		/// <summary>
		/// Gets the number of spits required to print the job
		/// </summary>
		public SpitsObject SpitCount { get; private set; } = new SpitsObject(0L, 0L, 0L);

		public PrintJob()
		{

		}

		public PrintJob(string jobName, int jobIdentifier) 
		{
			JobName = jobName;
			JobIdentifier = jobIdentifier;
		}

		/// <summary>
		/// State is read from the live queue entry, and Cancel is routed back to it; jobs made any
		/// other way have no cancel action and Cancel throws.
		/// </summary>
		internal PrintJob(SynchPrintJob job)
		{
			JobName = job.JobName;
			JobIdentifier = job.JobIdentifier;
			UpdateState(job);
			CancelAction = job.Cancel;
		}

		private Action CancelAction { get; }

		public void Cancel()
		{
			CancelAction();
		}

		/// <summary>
		/// Jobs are equal when both name and identifier match; the hash code follows the same two.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is PrintJob && 
				((PrintJob)obj).JobIdentifier == JobIdentifier &&
				((PrintJob)obj).JobName == JobName)
			{
				return true;
			}

			return false;
		}

		public override int GetHashCode()
		{
			return JobIdentifier ^ (JobName?.GetHashCode() ?? 0);
		}

		public XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Missing attributes leave their defaults, but JobName becomes null when absent. The end
		/// tag is consumed only when the element had content.
		/// </summary>
		public void ReadXml(XmlReader reader)
		{
			var spits = reader.GetAttribute("SpitCount");
			if (spits != null)
				SpitCount = SpitsObject.Parse(spits);
			JobName = reader.GetAttribute("JobName");
			var jobId = reader.GetAttribute("JobIdentifier"); 
			if (jobId != null)
				JobIdentifier = int.Parse(jobId);
			var pageCount = reader.GetAttribute("PageCount");
			if (pageCount != null)
				PageCount = int.Parse(pageCount);
			var timeelapsed = reader.GetAttribute("TimeElapsed");
			if (timeelapsed != null)
				TimeElapsed = TimeSpan.Parse(timeelapsed);
			// Must run after all GetAttribute calls, since it moves the reader past the start
			// tag's attributes.
			reader.ReadStartElement("PrintJob");
			if (reader.NodeType == XmlNodeType.EndElement
				&& reader.LocalName == "PrintJob")
			{
				reader.ReadEndElement();
			}
		}

		/// <summary>
		/// Average ink per page; zero pages gives zero rather than dividing by zero, e.g. 300 drops
		/// over 3 pages gives 100.
		/// </summary>
		public SpitsObject SpitsPerPage()
		{
			if (PageCount == 0) return new SpitsObject(0L, 0L, 0L);
			return SpitCount / PageCount;
		}// end SpitsPerPage()

		public void WriteXml(XmlWriter writer)
		{
			writer.WriteAttributeString("SpitCount", SpitCount.ToString());
			writer.WriteAttributeString("JobName", JobName);
			writer.WriteAttributeString("JobIdentifier", JobIdentifier.ToString());
			writer.WriteAttributeString("PageCount", PageCount.ToString());
			writer.WriteAttributeString("TimeElapsed", TimeElapsed.ToString());
		}

		/// <summary>
		/// Adds deltas to running totals, so callers must pass differences between snapshots, not
		/// absolute counters.
		/// </summary>
		internal void RecordUpdate(TimeSpan deltaTime, int deltaPageCount, SpitsObject deltaSpits)
		{
			TimeElapsed += deltaTime;
			PageCount += deltaPageCount;
			SpitCount += deltaSpits;
			JobUpdated?.Invoke(this, new EventArgs());
		}

		internal void UpdateState(SynchPrintJob job)
		{
			// A finished job is also Retained (384 = Printed | Retained), so that flag is masked off.
			switch (job.JobStatus & ~PrintJobStatus.Retained)
			{
				case PrintJobStatus.Deleted:
				case PrintJobStatus.Deleting:
					CurrentState = JobState.Cancelled;
					break;
				case PrintJobStatus.Completed:
				case PrintJobStatus.Printed:
					CurrentState = JobState.Finished;
					break;
				case PrintJobStatus.Spooling:
					CurrentState = JobState.Queued;
					break;
				case PrintJobStatus.Printing:
					CurrentState = JobState.Printing;
					break;
				// Paused, error, offline and similar states count as queued.
				default:
					//This is because the windows print queue can report things that we don't care about
					//including paused, error, offline, blocked and paper out
					//Basically we don't need to report this stuff, we just have to wait until we leave that print
					//We can and should treat it as queued.
					//Ok to then print a start job, stop job, and use it as a controller for job based printing
					//Its important that you see the job is queued, yet its current state is paused or error.
					//No other way to see this information.
					CurrentState = JobState.Queued;
					break;
			}
		}
	}
}
