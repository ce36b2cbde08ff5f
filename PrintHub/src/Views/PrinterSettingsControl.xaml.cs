/*
 * Code-behind for a printer settings panel that turns button clicks into calls on the view model
 * held in DataContext. Longer calls run under a wait cursor, and confirmation prompts go through
 * the interaction service before a factory reset and during paper-sensor calibration.
 */
using System.Windows;
using System.Windows.Controls;
using ElreVel.UI.WPF.MVVM;
using PrintHub.ViewModel;

namespace PrintHub.Views
{
    /// <summary>
    /// Interaction logic for PrinterSettingsControl.xaml
    /// </summary>
    public partial class PrinterSettingsControl : UserControl
    {
        public PrinterSettingsControl()
        {
            InitializeComponent();
        }

        private IInteractionService Interaction { get; } = new TemplatedInteractionService();

        /// <summary>
        /// Yields null when DataContext is not a PrinterSettingsViewModel, so every handler needs
        /// that DataContext set before a click.
        /// </summary>
        private PrinterSettingsViewModel ViewModel => DataContext as PrinterSettingsViewModel;

        private void RestoreDefaults_Click(object sender, RoutedEventArgs e)
        {
            // Only a false answer cancels; the reset runs otherwise.
            if (Interaction.ShowConfirmBox(
                PrintHub.Properties.Resources.RestoreFactoryDefaults,
                PrintHub.Properties.Resources.RestoreFactoryDefaultsDescription) == false)
            {
                return;
            }

            // Afterwards the cursor is set to Arrow, not back to whatever it was before.
            Cursor = System.Windows.Input.Cursors.Wait;
            ViewModel.ResetFactoryDefaults();
            Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void GenerateUsb_Click(object sender, RoutedEventArgs e)
        {
            Cursor = System.Windows.Input.Cursors.Wait;
            ViewModel.GenerateUsb();
            Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void SetUsb_Click(object sender, RoutedEventArgs e)
        {
            Cursor = System.Windows.Input.Cursors.Wait;
            ViewModel.SetUsbSerialNumber();
            Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void CalibratePaperOut_Click(object sender, RoutedEventArgs e)
        {
            // The prompt repeats while paper is still detected, so calibration runs only once
            // HasPaper returns false; declining leaves without calibrating.
            while (ViewModel.HasPaper())
            {
                if (Interaction.ShowConfirmBox(
                    PrintHub.Properties.Resources.CalibratePaperSensor,
                    PrintHub.Properties.Resources.CalibratePaperSensorRemovePaper)
                    == false)
                {
                    return;
                }
            }

            ViewModel.CalibratePaperOut();
        }
    }
}
