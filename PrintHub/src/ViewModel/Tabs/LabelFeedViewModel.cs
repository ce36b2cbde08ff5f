/*
 * Binds the label feed combo boxes to the printer's present mode and top-of-form sensor mode.
 * Getters read the printer's current values on every access. Setters skip unchanged values, log
 * the change and send it to the printer. The printer's StatusChanged event makes the bindings read
 * both values again.
 */
using System.Collections.Generic;
using ElreVel.Logging;
using ElreVel.UI.WPF;
using PrinterLibrary;
using PrintHub.Model;

namespace PrintHub.ViewModel.Tabs
{
    /// <summary>
    /// The label feed tab: the sensor mode and the present mode.
    /// </summary>
    public class LabelFeedViewModel : ViewModelBase
    {
        private readonly ITrace _trace = TracerST.Instance;

        public LabelFeedViewModel(ITorlafenPrinter printer)
        {
            Printer = printer;
            // The setters raise no change notice themselves, so a new value shows up only after
            // the printer raises StatusChanged.
            Printer.StatusChanged += (sender, args) =>
            {
                OnPropertyChanged(nameof(SensorMode));
                OnPropertyChanged(nameof(PresentMode));
            };
        }

        public PresentMode PresentMode
        {
            get => Printer.LabelFeed.PresentMode;
            set
            {
                // Comparing against the live value avoids sending the printer a command that would
                // change nothing.
                if (PresentMode == value) return;
                _trace.Info($"[CHANGE] Present Mode - old: {PresentMode} new: {value}");
                Printer.LabelFeed.SetPresentMode(value);
            }
        }

        /// <summary>
        /// This is the fixed set of choices the tab offers, in the order they are listed.
        /// </summary>
        public IList<PresentMode> PresentModes { get; } = new[]
        {
            PresentMode.NonPresentMode, PresentMode.PresentAfterNoActivity, PresentMode.PresentBetweenEveryLabel,
            PresentMode.CutAfterEveryPrintNoPresent, PresentMode.PresentOnCount, PresentMode.EnableCutter
        };

        public SensorModeUI SensorMode
        {
            // Each read builds a new wrapper, so the setter compares with Equals rather than by
            // reference.
            get => new SensorModeUI(Printer.LabelFeed.TOFSensorMode);
            set
            {
                // A null from the binding is ignored.
                if (value == null || SensorMode.Equals(value)) return;
                _trace.Info($"[CHANGE] Sensor Mode - old: {SensorMode.Type} new: {value.Type}");
                Printer.LabelFeed.SetTOFSensorMode(value.Type);
            }
        }

        public IList<SensorModeUI> SensorModes { get; } = new[]
        {
            new SensorModeUI(TOFSensorType.ThroughMode), new SensorModeUI(TOFSensorType.ReflectiveMode), new SensorModeUI(TOFSensorType.ContinuousMode)
        };

        private ITorlafenPrinter Printer { get; }

        public override string ToString()
        {
            return "Label Feed";
        }
    }
}
