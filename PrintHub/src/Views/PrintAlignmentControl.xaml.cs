using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ElreVel;
using PrintHub.ViewModel;

namespace PrintHub.Views {
  /// <summary>
  /// This Control allows for the alignment information to be changed.
  /// </summary>
  public partial class PrintAlignmentControl : UserControl {
    private PrintAlignmentViewModel ViewModel {
      get { return DataContext as PrintAlignmentViewModel; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PrintAlignmentControl"/> class.
    /// </summary>
    public PrintAlignmentControl() {
      InitializeComponent();
    }

    /// <summary>
    /// Handles the Click event of the TestOffsets Button.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
    private void TestOffsets_Click(object sender, RoutedEventArgs e) {
      // The wait cursor covers only the synchronous TestOffsets call.
      Cursor = Cursors.Wait;
      ViewModel.TestOffsets();
      Cursor = Cursors.Arrow;
    }

    /// <summary>
    /// Handles the Click event of the MoreSettings Button.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
    private void MoreSettings_Click(object sender, RoutedEventArgs e) {
      // The dialog shares this control's view model, so its edits update the same values and
      // saving state. Its owner is the main window.
      new AdvancedAlignment { DataContext = ViewModel, Owner = Application.Current.MainWindow }.ShowDialog();
    }
  }
}
