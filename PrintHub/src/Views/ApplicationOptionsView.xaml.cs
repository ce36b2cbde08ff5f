/*
 * The window's DataContext must be an ApplicationOptionsViewModel, or the OK handler's cast fails.
 * The order parts section gets its own view model.
 */
using System.Windows;
using PrintHub.ViewModel;

namespace PrintHub.Views
{
    /// <summary>
    /// The options window; OK saves the settings.
    /// </summary>
    public partial class ApplicationOptionsView : Window
    {
        public ApplicationOptionsView()
        {
            InitializeComponent();
            OrderParts.DataContext = new OrderPartsViewModel();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            ((ApplicationOptionsViewModel)DataContext).CommitChanges();
            Close();
        }
    }
}
