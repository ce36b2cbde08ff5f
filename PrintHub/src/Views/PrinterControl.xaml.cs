using System.Windows.Controls;

namespace PrintHub.Views
{
    /// <summary>
    /// The active printer: its name, state and module tabs.
    /// </summary>
    public partial class PrinterControl : UserControl
    {
        public PrinterControl()
        {
            InitializeComponent();
        }
    }
}
