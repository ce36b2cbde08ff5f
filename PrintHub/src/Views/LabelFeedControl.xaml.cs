using System.Windows.Controls;
using PrintHub.ViewModel;

namespace PrintHub.Views
{
  /// <summary>
  /// This Control allows for the Label Feed Mode to be set.
  /// </summary>
  public partial class LabelFeedControl : UserControl
  {
    /// <summary>
    /// Only loads the XAML; any behaviour comes from its DataContext.
    /// </summary>
    public LabelFeedControl()
    {
      this.InitializeComponent();
    }
  }
}
