using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using ElreVel;
using PrintHub.Properties;
using PrintHub.ViewModel;
using PrintHub.Views;

namespace PrintHub {
  /// <summary>
  /// This window shows the list of printers.
  /// </summary>
  [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
    Justification = "Just a lot of Windows and ViewModels.")]
  public partial class PrinterCollectionview {
    /// <summary>
    /// Initializes a new instance of the <see cref="PrinterCollectionview"/> class.
    /// </summary>
    public PrinterCollectionview() {
      InitializeComponent();
    }

    /// <summary>
    /// This is null whenever DataContext is not a PrinterCollectionViewModel, including after
    /// OnClosed clears it; the click handlers would then throw.
    /// </summary>
    private PrinterCollectionViewModel ViewModel {
      get { return DataContext as PrinterCollectionViewModel; }
    }

    /// <summary>
    /// Called when the window is closing.
    /// </summary>
    /// <param name="e">Holds the event Information.</param>
    protected override void OnClosing(CancelEventArgs e) {
      // Window placement is saved before base.OnClosing raises Closing, so it is recorded even if
      // a handler cancels the close.
      Settings.Default.WindowConfig.FromWindow(this);
      base.OnClosing(e);
    }

    protected override void OnClosed(EventArgs e) {
      base.OnClosed(e);
      // Cleared only after the window has closed, so bindings detach from the view model.
      DataContext = null;
    }

    /// <summary>
    /// Handles the Click event of the DismissError button.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
    private void DismissError_Click(object sender, RoutedEventArgs e) {
      ViewModel.DismissError();
    }

    /// <summary>
    /// Handles the Click event of the DismissUpdates button.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
    private void DismissUpdates_Click(object sender, RoutedEventArgs e) {
      ViewModel.DismissUpdates();
    }

    /// <summary>
    /// Handles the Click event of the OpenSettings button.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
    private void OpenSettings_Click(object sender, RoutedEventArgs e) {
      // The dialog is owned by and centred on this window; ShowDialog blocks until it closes.
      ApplicationOptionsView appOptionsView = new ApplicationOptionsView {
        WindowStartupLocation = WindowStartupLocation.CenterOwner,
        Owner = GetWindow(this)
      };
      appOptionsView.ShowDialog();
    }

    /// <summary>
    /// Handles the Click event of the ResolveError button.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
    private void ResolveError_Click(object sender, RoutedEventArgs e) {
      // A dead error is only dismissed; no instructions window is built for it.
      if(ViewModel.SelectedError == null) {
        // Dismiss the error if it's dead
        ViewModel.DismissError();
        return;
      }
      // The view model is built from the selected printer and error at the moment of the click.
      InstructionsControl ic = new InstructionsControl {
        DataContext = new InstructionViewModel(ViewModel.SelectedErrorPrinter.AssociatedPrinter, ViewModel.SelectedError),
        WindowStartupLocation = WindowStartupLocation.CenterOwner,
        Owner = GetWindow(this)
      };
      // Show, not ShowDialog, so the main window stays usable; each click opens another
      // instructions window.
      ic.Show();
    }
  }
}
