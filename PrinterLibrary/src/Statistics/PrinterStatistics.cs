/*
 * Tracks usage statistics for one printer: a baseline for prints since reset, and a short history
 * of jobs credited with pages, time and cyan, magenta and yellow spit counts. Each poll of
 * UpdateActiveJob first adds the change in the status counters since the last snapshot to the
 * active job, then may start a new job. FinishJob credits the final changes and clears the active
 * job. ReadXml and WriteXml persist the baseline, settings, cartridge cost and saved jobs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using ElreVel.Logging;

namespace PrinterLibrary.Statistics {

  [DebuggerDisplay("Reset From: {ResetCountFrom} #Jobs: {SavedJobs.Count}")]
  public class PrinterStatistics : IXmlSerializable {
    internal PrinterStatistics() {}

    internal PrinterStatistics(IStatisticStatus status, ITorlafenPrinter printer) {
      Status = status;
      Printer = printer;

      // On load, start counting from current count
      ResetCountFrom = Status.TotalPrints;
      // Snapshot the counters now so the first update credits only usage that happens after
      // construction.
      ResetCheckVariables();
    }

    private ulong _lastCyanSpits;

    private ActivePrintJob _activeJob;

    private ulong _lastMagentaSpits;
    private DateTime _lastTimeStamp;
    private uint _lastTotalPrints;
    private ulong _lastYellowSpits;
    private readonly ITrace _trace = TracerST.Instance;

    private ActivePrintJob ActiveJob {
      get => _activeJob;
      set => _activeJob = value;
    }

    public int EdgeScanSkipCount { get; set; } = 1;

    public uint PrintsSinceReset {
      get {
        if (Printer.CurrentState == SystemStatus.Offline) return 0;
        // A total below the baseline means the printer counter went back, so the getter
        // rebaselines itself: with ResetCountFrom 100 and TotalPrints 40, the baseline becomes 40
        // and the result is 0.
        if (ResetCountFrom > Status.TotalPrints)
          ResetCount();

        return Status.TotalPrints - ResetCountFrom;
      }
    }

    public uint ResetCountFrom { get; set; }

    public IList<PrintJob> SavedJobs { get; private set; } = new List<PrintJob>();

    public double? UserCartridgeCost { get; set; }

    private uint? LastPrintCount { get; set; }

    private PrintJob LatestJob => SavedJobs.Count > 0 ? SavedJobs[0] : null;
    private ITorlafenPrinter Printer { get; }

    private IStatisticStatus Status { get; }

    public void AddJob(PrintJob newJob) {
      // Jobs are kept newest first and capped at five, so the sixth insert drops the oldest from
      // the end of the list.
      newJob.PrinterUsed = Printer;
      // Add the newJob to the list of saved jobs, FIFO
      // Place it at the front of the list
      SavedJobs.Insert(0, newJob);

      // Check the size, remove if too big
      if (SavedJobs.Count > 5)
        SavedJobs.RemoveAt(SavedJobs.Count - 1);
    }

    public void FinishJob() {
      if (ActiveJob == null) return;

      // Run one more update (this will also trigger resetchecking variables)
      UpdateLastJob();

      _trace.LogInfo($"[UPDATE] Finish Job - {ActiveJob.JobName}. ID: {ActiveJob.JobIdentifier}. " +
                                             $"PageCount: {ActiveJob.PageCount}. " +
                                             $"CyanSpits: {ActiveJob.CyanSpitCount}. MagentaSpits: {ActiveJob.MagentaSpitCount}. YellowSpits: {ActiveJob.YellowSpitCount}");
      ActiveJob = null;
    }

    public XmlSchema GetSchema() {
      return null;
    }

    public bool IsJobCurrent(ActivePrintJob queueJob) {
      return ActiveJob != null && queueJob != null && ActiveJob.JobIdentifier == queueJob.JobIdentifier;
    }

    public void ReadXml(XmlReader reader) {
      SavedJobs = new BindingList<PrintJob>();
      reader.MoveToContent();
      var costAttribute = reader.GetAttribute("UserCartridgeCost");
      if (costAttribute != null)
        UserCartridgeCost = double.Parse(costAttribute);

      ResetCountFrom = uint.Parse(reader.GetAttribute("ResetCountFrom") ?? "0");
      EdgeScanSkipCount = int.Parse(reader.GetAttribute("EdgeScanSkipCount") ?? "1");
      // Missing ResetCountFrom and EdgeScanSkipCount attributes fall back to 0 and 1; each
      // PrintJob child reads itself, then ReadEndElement consumes the closing tag, while with no
      // job children Read just moves past the element.
      if (reader.ReadToDescendant("PrintJob")) {
        do {
          var job = new PrintJob();
          job.ReadXml(reader);
          SavedJobs.Add(job);
        } while (reader.ReadToNextSibling("PrintJob"));
        reader.ReadEndElement();
      }
      else
        reader.Read();
    }

    public void ResetCount() {
      ResetCountFrom = Status.TotalPrints;
    }

    /// <summary>
    /// The active job is always credited first; a job is only started when none is saved or the
    /// newest saved job has a different identifier than jobToMonitor.
    /// </summary>
    public void UpdateActiveJob(ActivePrintJob jobToMonitor) {
      // Always run the background calculations
      UpdateLastJob();

      // jobToMonitor is the active job
      // If it does not equal the last job's id...
      var newActive = SavedJobs.Count == 0;
      var lastJobIDEqual = LatestJob?.JobIdentifier == jobToMonitor?.JobIdentifier;
      if (jobToMonitor != null && (newActive | !lastJobIDEqual)) {
        // Don't update if on the last page...
        if (ActiveJob != null && LastPrintCount == null) {
          // First sighting of a different job while one is active: remember the active job's page
          // count and keep crediting it.
          LastPrintCount = ActiveJob.PageCount;
          return;
        }

        // Don't save if the print count is the same
        if (ActiveJob != null && ActiveJob.PageCount <= LastPrintCount)
          return;

        // Create a new job
        _trace.LogInfo($"[UPDATE] Start new Job - {jobToMonitor.JobName} ID: {jobToMonitor.JobIdentifier}");
        // Later polls switch only once the active job's count rises above that record: recorded 3,
        // still 3 returns, 4 saves and activates jobToMonitor and clears the record.
        AddJob(jobToMonitor);
        ActiveJob = jobToMonitor;
        LastPrintCount = null;
      }
    }

    public void WriteXml(XmlWriter writer) {
      writer.WriteStartElement("PrinterStatistics");
      writer.WriteAttributeString("ResetCountFrom", ResetCountFrom.ToString());
      writer.WriteAttributeString("EdgeScanSkipCount", EdgeScanSkipCount.ToString());
      if (UserCartridgeCost != null)
        writer.WriteAttributeString("UserCartridgeCost", UserCartridgeCost.ToString());

      // Jobs with no pages are only logged, not written, so they are absent after reload.
      foreach (var job in SavedJobs)
        if (job.PageCount > 0)
          job.WriteXml(writer);
        else
          _trace.LogInfo($"Not saving {job.JobIdentifier}, count is 0");

      writer.WriteEndElement();
    }

    private void ResetCheckVariables() {
      _lastTimeStamp = DateTime.Now;
      _lastTotalPrints = Status.TotalPrints;
      _lastCyanSpits = Status.CyanSpitsUsed;
      _lastMagentaSpits = Status.MagentaSpitsUsed;
      _lastYellowSpits = Status.YellowSpitsUsed;
    }

    private void UpdateLastJob() {
      // While any spit counter reads zero the update is skipped entirely, timestamp included, so
      // that time is credited on a later update.
      if (Status.CyanSpitsUsed == 0 || Status.MagentaSpitsUsed == 0 || Status.YellowSpitsUsed == 0)
        return;

      // If we see a drop in the counters, handle it
      if (Status.CyanSpitsUsed < _lastCyanSpits ||
          Status.MagentaSpitsUsed < _lastMagentaSpits ||
          Status.YellowSpitsUsed < _lastYellowSpits ||
          Status.TotalPrints < _lastTotalPrints) {
        // A drop in any counter rebaselines all four so this round adds nothing instead of
        // wrapping the unsigned subtractions below; cyan going from 500 to 20 credits 0.
        _lastTotalPrints = Status.TotalPrints;
        _lastCyanSpits = Status.CyanSpitsUsed;
        _lastMagentaSpits = Status.MagentaSpitsUsed;
        _lastYellowSpits = Status.YellowSpitsUsed;
      }

      if (ActiveJob != null) {
        ActiveJob.TimeElapsed += DateTime.Now - _lastTimeStamp;
        // Deltas since the last snapshot: TotalPrints going from 10 to 12 adds two pages.
        ActiveJob.PageCount += Status.TotalPrints - _lastTotalPrints;
        ActiveJob.CyanSpitCount += Status.CyanSpitsUsed - _lastCyanSpits;
        ActiveJob.MagentaSpitCount += Status.MagentaSpitsUsed - _lastMagentaSpits;
        ActiveJob.YellowSpitCount += Status.YellowSpitsUsed - _lastYellowSpits;
        ActiveJob.PrinterUsed = Printer;
      }

      ResetCheckVariables();
    }
  }
}
