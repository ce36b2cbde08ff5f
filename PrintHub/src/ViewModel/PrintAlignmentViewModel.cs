using System;
using System.ComponentModel;
using ElreVel;
using PrinterLibrary;
using PrinterLibrary.Modules;
using PrintHub.Model;

namespace PrintHub.ViewModel {
  using PrintHub.Properties;

  /// <summary>
  /// This is a Model for the PrintAlignmentControl.
  /// </summary>
  public class PrintAlignmentViewModel : INotifyPropertyChanged {
    /// <summary>
    /// Controls the Editing hopefully fixing the user interface.
    /// </summary>
    private bool _editing;

    /// <summary>
    /// Each aggregator wraps one Alignment setter. Getters use its LastValue and fall back to the
    /// printer's value while that is null.
    /// </summary>
    private readonly ActionAggregator<double> _cutter;
    private readonly ActionAggregator<double> _horizontal;
    private readonly ActionAggregator<double> _present;
    private readonly ActionAggregator<int> _skipCount;
    private readonly ActionAggregator<double> _topOfForm;

    /// <summary>
    /// Keeps in the logger for debugging.
    /// </summary>
    private readonly ElreVel.Logging.ITrace _trace;


    /// <summary>
    /// Initializes a new instance of the <see cref="PrintAlignmentViewModel"/> class.
    /// </summary>
    /// <param name="labelPrinter">The label printer.</param>
    public PrintAlignmentViewModel(ITorlafenPrinter labelPrinter) {
      this._trace = ElreVel.Logging.TracerST.Instance;
      this.CurrentPrinter = labelPrinter;

      this._horizontal = new ActionAggregator<double>(Alignment.SetHorzOffset);
      this._topOfForm = new ActionAggregator<double>(Alignment.SetTOFOffset);
      this._present = new ActionAggregator<double>(Alignment.SetPresentOffset);
      this._cutter = new ActionAggregator<double>(Alignment.SetCutterOffset);
      this._skipCount = new ActionAggregator<int>(Alignment.SetScanEdgesSkipCount);

      // For an LX500 this seeds the skip count from the printer statistics. It runs before the
      // StatusChanged subscription, so no refresh can interleave.
      this.UpdateLX500SkipCount();

      labelPrinter.StatusChanged += this.LabelPrinter_StatusChanged;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Gets a value indicating whether this instance can send commands.
    /// </summary>
    public bool CantSendCommands {
      get { return !this.CurrentPrinter.CanSendCommands; }
    }

    public string ChangesSavedState {
      get { return this.Editing ? Resources.Saving : Resources.AllChangesSaved; }
    }

    /// <summary>
    /// Gets the current state of the Printer.
    /// </summary>
    public SystemStatus CurrentState {
      get { return this.CurrentPrinter.CurrentState; }
    }

    /// <summary>
    /// Gets the current state UI.
    /// </summary>
    public SystemStatusUI CurrentStateUI {
      get { return new SystemStatusUI(this.CurrentPrinter.CurrentState); }
    }

    /// <summary>
    /// Gets a value indicating whether [cutter enabled].
    /// </summary>
    public bool CutterEnabled {
      get { return this.CurrentPrinter.LabelFeed.PresentMode.HasFlag(PresentMode.EnableCutter); }
    }

    /// <summary>
    /// Gets or sets the cutter offset and logs if changed.
    /// </summary>
    /// <value>The cutter offset.</value>
    public double CutterOffset {
      // Only the cutter offset is rounded, to three decimals: 0.12345 reads as 0.123. The logged
      // old value is rounded too.
      get { return Math.Round(this._cutter.LastValue ?? this.Alignment.CutterOffset, 3); }
      set {
        // The old value comes through the getter, so it shows a pending edit if there is one.
        this._trace.LogInfo(string.Format("Cutter Offset Value Changed - old: {0} new: {1}", this.CutterOffset, value));
        this._cutter.LastValue = value;
        // This switches ChangesSavedState to Saving. It returns to false only in
        // LabelPrinter_StatusChanged.
        this.Editing = true;
      }
    }

    /// <summary>
    /// Gets or sets the horizontal offset and logs if changed.
    /// </summary>
    /// <value>The horizontal offset.</value>
    public double HorizontalOffset {
      get { return this._horizontal.LastValue ?? this.Alignment.HorizontalOffset; }
      set {
        this._trace.LogInfo(string.Format("HorizontalOffset Value Changed - old: {0} new: {1}", this.HorizontalOffset, value));
        this._horizontal.LastValue = value;
        this.Editing = true;
      }
    }

    /// <summary>
    /// Gets or sets the present offset and logs if changed.
    /// </summary>
    /// <value>The present offset.</value>
    public double PresentOffset {
      get { return this._present.LastValue ?? this.Alignment.PresentOffset; }
      set {
        this._trace.LogInfo(string.Format("PresentOffset Value Changed - old: {0} new: {1}", this.PresentOffset, value));
        this._present.LastValue = value;
        this.Editing = true;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [scan edges enabled].
    /// </summary>
    /// <value>
    /// <c>true</c> if [scan edges enabled]; otherwise, <c>false</c>.
    /// </value>
    public bool ScanEdgesEnabled {
      // Scan edges bypasses the aggregators and is written to the printer at once.
      get { return this.Alignment.ScanEdgesEnabled; }
      set {
        // Setting the same value returns early, without a log or an Editing change.
        if(this.ScanEdgesEnabled == value) return;

        this._trace.LogInfo(string.Format("[CHANGE] Scan Edges Enabled - Old: {0}. New: {1}", this.ScanEdgesEnabled, value));
        this.Alignment.SetScanEdgesEnabled(value);
        this.Editing = true;
      }
    }

    /// <summary>
    /// Gets or sets the scan edges skip count.
    /// </summary>
    /// <value>
    /// The scan edges skip count.
    /// </value>
    public int ScanEdgesSkipCount {
      get { return this._skipCount.LastValue ?? this.Alignment.ScanEdgesSkipCount; }
      set {
        if(this.ScanEdgesSkipCount == value) return;

        this._trace.LogInfo(string.Format("[CHANGE] Scan Edges Skip Count - Old: {0}. New: {1}", this.ScanEdgesSkipCount, value));
        this._skipCount.LastValue = value;
        // On an LX500 the value is mirrored into Statistics, which UpdateLX500SkipCount reads back
        // later.
        if(this.CurrentPrinter is LX500) {
          this.CurrentPrinter.Statistics.EdgeScanSkipCount = value;
        }
        this.Editing = true;
      }
    }

    /// <summary>
    /// Gets or sets the top of form offset and logs if changed.
    /// </summary>
    /// <value>The top of form offset.</value>
    public double TopOfFormOffset {
      get { return this._topOfForm.LastValue ?? this.Alignment.TopOfFormOffset; }
      set {
        this._trace.LogInfo(string.Format("Top of Form Value Changed - old: {0} new: {1}", this.TopOfFormOffset, value));
        this._topOfForm.LastValue = value;
        this.Editing = true;
      }
    }

    /// <summary>
    /// Gets the alignment.
    /// </summary>
    /// <value>The alignment.</value>
    private Alignment Alignment {
      get { return this.CurrentPrinter.Alignment; }
    }

    /// <summary>
    /// Gets the current printer.
    /// </summary>
    private ITorlafenPrinter CurrentPrinter { get; }

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="PrintAlignmentViewModel"/> is editing.
    /// </summary>
    private bool Editing {
      get { return this._editing; }
      set {
        // Assigning the same value skips the log and the notification.
        if(this._editing == value) return;

        this._trace.LogInfo(string.Format("{0} Editing alignment values", value ? "Now" : "No longer"));
        this._editing = value;
        // ChangesSavedState is the only property derived from Editing.
        this.OnPropertyChanged(nameof(this.ChangesSavedState));
      }
    }

    /// <summary>
    /// Gets or sets the last state.
    /// </summary>
    /// <value>The last state.</value>
    private SystemStatus LastState { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the skip count should be updated.
    /// </summary>
    private bool ShouldUpdateSkipCount { get; set; }

    /// <summary>
    /// Tests the offsets.
    /// </summary>
    public void TestOffsets() {
      this._trace.LogInfo(string.Format("Testing Offsets - Horz: {0} Present: {1} TOF: {2} Cutter: {3}",
        this.HorizontalOffset, this.PresentOffset, this.TopOfFormOffset, this.CutterOffset));

      this.CurrentPrinter.TestOffsets();
    }

    /// <summary>
    /// Returns a <see cref="string" /> that represents this instance.
    /// </summary>
    /// <returns>A <see cref="string" /> that represents this instance.</returns>
    public override string ToString() {
      return "Printer Alignment";
    }

    /// <summary>
    /// Handles the StatusChanged event of the LabelPrinter control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void LabelPrinter_StatusChanged(object sender, EventArgs e) {
      // Editing is recomputed from all aggregators on every status change. This is the only place
      // it can become false again.
      this.Editing = this._horizontal.IsEditing || this._topOfForm.IsEditing || this._present.IsEditing
                                                || this._cutter.IsEditing || this._skipCount.IsEditing;

      // Values still being edited are not re-announced, so bindings are not refreshed under the
      // user's input.
      if(!this._horizontal.IsEditing) this.OnPropertyChanged(nameof(this.HorizontalOffset));
      if(!this._topOfForm.IsEditing) this.OnPropertyChanged(nameof(this.TopOfFormOffset));
      if(!this._present.IsEditing) this.OnPropertyChanged(nameof(this.PresentOffset));
      if(!this._cutter.IsEditing) this.OnPropertyChanged(nameof(this.CutterOffset));
      this.OnPropertyChanged(nameof(this.CutterEnabled));
      this.OnPropertyChanged(nameof(this.CantSendCommands));
      this.OnPropertyChanged(nameof(this.CurrentState));
      this.OnPropertyChanged(nameof(this.CurrentStateUI));
      this.OnPropertyChanged(nameof(this.ScanEdgesEnabled));
      if(!this._skipCount.IsEditing) this.OnPropertyChanged(nameof(this.ScanEdgesSkipCount));
      // LastState tracks transitions. Leaving Paused arms a skip count refresh.
      if(this.LastState != this.CurrentState) {
        if(this.LastState == SystemStatus.Paused) {
          this.ShouldUpdateSkipCount = true;
        }
        this.LastState = this.CurrentState;
      }

      // The refresh waits until commands can be sent, and the flag stays set until then. For
      // example, Paused, then a state that cannot send, then one that can: the update happens
      // at the third event.
      if(this.ShouldUpdateSkipCount && this.CurrentPrinter.CanSendCommands) {
        this.UpdateLX500SkipCount();
        this.ShouldUpdateSkipCount = false;
      }
    }

    /// <summary>
    /// Used to announce a property change.
    /// </summary>
    /// <param name="propertyName">Pass the name of your property here.</param>
    private void OnPropertyChanged(string propertyName) {
      // With no subscribers this is a no-op.
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    private void UpdateLX500SkipCount() {
      // Only an LX500 keeps the skip count in Statistics.
      if(!(this.CurrentPrinter is LX500)) return;

      this._trace.LogInfo(string.Format("[UPDATE] Scan Edges Skip Count to keep printer at desired value. {0}", this.CurrentPrinter.Statistics.EdgeScanSkipCount));
      // This goes through the setter. An equal value is a no-op; otherwise it logs, stores
      // LastValue and sets Editing.
      this.ScanEdgesSkipCount = this.CurrentPrinter.Statistics.EdgeScanSkipCount;
    }
  }
}
