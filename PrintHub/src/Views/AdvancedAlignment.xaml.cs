using System.Windows;

namespace PrintHub.Views
{
    /// <summary>
    /// The less used alignment settings; it shares the alignment tab's view model.
    /// </summary>
    public partial class AdvancedAlignment : Window
    {
        public AdvancedAlignment()
        {
            InitializeComponent();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
