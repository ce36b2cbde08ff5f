/*
 * Wraps the local spooler queue of one printer, found by name. It lists, cancels one or cancels
 * all of its jobs. Each call opens the queue anew through a LocalPrintServer and disposes it
 * afterwards, so no queue handle is held between calls.
 */
using System.Collections.Generic;
using System.Linq;
using System.Printing;

namespace PrinterLibrary
{
    /// <summary>
    /// The spooler's queue of one printer.
    /// </summary>
    public class PrintQueueWrapper
    {
        private readonly string _printerName;

        public PrintQueueWrapper(string printerName)
        {
            _printerName = printerName;
        }

        public bool IsJobsInQueue => GetJobs().Any();

        public void CancelAllJobs()
        {
            using (var queue = OpenQueue())
            {
                // Unlike GetJobs, this cancels every job in the queue, the hub's command documents
                // included.
                foreach (var job in queue.GetPrintJobInfoCollection())
                    job.Cancel();
                queue.Refresh();
            }
        }

        /// <summary>
        /// The print jobs in the queue, oldest first; the hub's own command documents are left out.
        /// </summary>
        public IList<Statistics.ActivePrintJob> GetJobs()
        {
            using (var queue = OpenQueue())
            {
                // Each job gets CancelJob as its cancel callback, so cancelling it later reopens
                // the queue and looks the job up by its identifier. Sorting by identifier puts the
                // oldest job first.
                return queue.GetPrintJobInfoCollection()
                    .Where(info => info.Name != WindowsPrinterBridge.CommandDocumentName)
                    .Select(info => new Statistics.ActivePrintJob(info.JobIdentifier, CancelJob)
                    {
                        JobName = info.Name,
                        JobStatus = info.JobStatus
                    })
                    .OrderBy(job => job.JobIdentifier)
                    .ToList();
            }
        }

        private void CancelJob(int jobIdentifier)
        {
            using (var queue = OpenQueue())
                queue.GetJob(jobIdentifier).Cancel();
        }

        private PrintQueue OpenQueue()
        {
            return new LocalPrintServer().GetPrintQueue(_printerName);
        }
    }
}
