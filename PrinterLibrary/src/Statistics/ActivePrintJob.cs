/*
 * Represents a queued print job whose status flags can be queried and which cancels itself by
 * passing its identifier to the delegate given at construction.
 */
using System;
using System.Printing;

namespace PrinterLibrary.Statistics {

  public class ActivePrintJob : PrintJob {

    public ActivePrintJob(int id, Action<int> cancel) {
      JobIdentifier = id;
      CancelDelegate = cancel;
    }

    private Action<int> CancelDelegate { get; set; }

    public bool IsDeleting => JobStatus.HasFlag(PrintJobStatus.Deleting);
    public bool IsPrinting => JobStatus.HasFlag(PrintJobStatus.Printing);

    public PrintJobStatus JobStatus { get; set; }

    public void Cancel() {
      CancelDelegate(JobIdentifier);
    }
  }
}
