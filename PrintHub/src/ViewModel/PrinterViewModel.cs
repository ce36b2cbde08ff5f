using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using ElreVel.Logging;
using ElreVel.UI.WPF;
using ElreVel.UI.WPF.MVVM;
using PrinterLibrary;
using PrintHub.Model;
using PrintHub.ViewModel.Tabs;

namespace PrintHub.ViewModel
{
    /// <summary>
    /// One printer in the list: its state, its errors kept in step with the printer, and the
    /// tabs of its modules.
    /// </summary>
    public class PrinterViewModel : ViewModelBase
    {
        private readonly ITrace _trace = TracerST.Instance;
        private readonly SynchronizationContext _uiContext = SynchronizationContext.Current;
        private IList<object> _modules;

        /// <param name="printer">The printer</param>
        /// <param name="savedStatistics">Statistics saved by earlier runs; the printer's own are kept there from now on</param>
        public PrinterViewModel(ITorlafenPrinter printer, StatisticDictionary savedStatistics)
        {
            AssociatedPrinter = printer;
            if (savedStatistics.TryGetValue(printer.PrinterName, out var saved))
                printer.UpdateStatistics(saved);
            savedStatistics[printer.PrinterName] = printer.Statistics;
            UpdateErrors();
            printer.StatusChanged += Printer_StatusChanged;
        }

        public ITorlafenPrinter AssociatedPrinter { get; }

        public SystemStatusUI CurrentStateUI => new SystemStatusUI(AssociatedPrinter.CurrentState);

        /// <summary>
        /// The tabs ModuleSelector shows, made when first asked for.
        /// </summary>
        public IList<object> Modules => _modules ?? (_modules = CreateModules());

        public ObservableCollection<PrinterErrorUI> PrinterErrors { get; } = new ObservableCollection<PrinterErrorUI>();

        public string PrinterName => AssociatedPrinter.PrinterName;

        public override string ToString()
        {
            return PrinterName;
        }

        private IList<object> CreateModules()
        {
            var modules = new List<object>
            {
                new QueueViewModel(AssociatedPrinter, new TemplatedInteractionService()),
                new PrintAlignmentViewModel(AssociatedPrinter),
                new LabelFeedViewModel(AssociatedPrinter),
                new PrinterSettingsViewModel(AssociatedPrinter)
            };
            if (AssociatedPrinter is IHaveRfid rfidPrinter)
                modules.Add(new RfidViewModel(rfidPrinter, new TemplatedInteractionService()));
            return modules;
        }

        private void Printer_StatusChanged(object sender, EventArgs e)
        {
            // The error list is bound to the window, so it changes on the thread that made it.
            if (_uiContext == null)
                UpdateErrors();
            else
                _uiContext.Send(state => UpdateErrors(), null);
            try
            {
                UpdateQueueStatistics();
            }
            catch (Exception exception)
            {
                _trace.SendMessage(ExceptionMessage.Handled(exception, $"{PrinterName}: could not read the print queue."), TraceLevel.Warning);
            }
            OnPropertyChanged(nameof(CurrentStateUI));
        }

        /// <summary>
        /// Adds the printer's new errors and removes those it no longer has; an error still there
        /// keeps its priority, so a dismissed one stays dismissed.
        /// </summary>
        private void UpdateErrors()
        {
            var current = AssociatedPrinter.ErrorList.ToList();
            foreach (var gone in PrinterErrors.Where(e => !current.Contains(e.InternalError)).ToList())
                PrinterErrors.Remove(gone);
            foreach (var error in current.Where(c => PrinterErrors.All(e => e.InternalError != c)))
                PrinterErrors.Add(new PrinterErrorUI(error, AssociatedPrinter));
        }

        /// <summary>
        /// Counts the printer's usage into the job it is printing: the first job of the queue,
        /// and finishes the job once the queue is empty.
        /// </summary>
        private void UpdateQueueStatistics()
        {
            var job = AssociatedPrinter.LocalQueue.GetJobs().FirstOrDefault();
            if (job == null)
                AssociatedPrinter.Statistics.FinishJob();
            else
                AssociatedPrinter.Statistics.UpdateActiveJob(job);
        }
    }
}
