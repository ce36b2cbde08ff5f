/*
 * Shows the printer's saved jobs and its print count, and offers commands to cancel every queued
 * job, open a job's cost report or reset the count. Jobs and PrintsSinceReset are read from the
 * printer's statistics whenever they are asked for. StatusChanged makes the bindings read both
 * again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using ElreVel.UI.WPF;
using ElreVel.UI.WPF.Command;
using ElreVel.UI.WPF.MVVM;
using PrinterLibrary;
using PrinterLibrary.Statistics;

namespace PrintHub.ViewModel.Tabs
{
    /// <summary>
    /// The queue tab: the printer's recent jobs with their usage, prints since the last reset, and
    /// the cost report of a job.
    /// </summary>
    public class QueueViewModel : ViewModelBase
    {
        public QueueViewModel(ITorlafenPrinter printer, IInteractionService interaction)
        {
            Printer = printer;
            Interaction = interaction;
            CancelAllJobsCommand = new RelayCommand(obj => Printer.LocalQueue.CancelAllJobs());
            // The command can run only when the bound job is not null.
            OpenCostReportCommand = new RelayCommand<PrintJob>(OpenCostReport, job => job != null);
            ResetCountCommand = new RelayCommand(obj => ResetCount());
            Printer.StatusChanged += (sender, args) =>
            {
                OnPropertyChanged(nameof(Jobs));
                OnPropertyChanged(nameof(PrintsSinceReset));
            };
        }

        public ICommand CancelAllJobsCommand { get; }

        /// <summary>
        /// Each read returns a new list, so the raised change makes the view take the current jobs.
        /// </summary>
        public IList<PrintJob> Jobs => Printer.Statistics.SavedJobs.ToList();

        public ICommand OpenCostReportCommand { get; }

        public uint PrintsSinceReset => Printer.Statistics.PrintsSinceReset;

        public ICommand ResetCountCommand { get; }

        private IInteractionService Interaction { get; }

        private ITorlafenPrinter Printer { get; }

        public void OpenCostReport(PrintJob job)
        {
            // Wraps the job so the report can show its pages, time and costs, and opens it as a
            // window through the injected service.
            Interaction.ShowViewModelAsWindow(new PrintJobFormViewModel(new PrintJobWrapper(job)));
        }

        public void ResetCount()
        {
            Printer.Statistics.ResetCount();
            // Raised here so the count refreshes at once, without waiting for the next status
            // event.
            OnPropertyChanged(nameof(PrintsSinceReset));
        }

        public override string ToString()
        {
            return "Queue";
        }
    }
}
