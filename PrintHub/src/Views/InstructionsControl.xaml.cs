using System.ComponentModel;
using System.Windows;
using ElreVel.UI.WPF.MVVM;

namespace PrintHub.Views
{
    /// <summary>
    /// Walks through the steps of an instruction set; closes once its view model is done.
    /// </summary>
    public partial class InstructionsControl : Window
    {
        public InstructionsControl()
        {
            InitializeComponent();
            DataContextChanged += (sender, e) =>
            {
                if (e.NewValue is IControlWindow control)
                    control.Controller.PropertyChanged += Controller_PropertyChanged;
            };
        }

        private void Controller_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(WindowSettingsController.IsDone) && ((WindowSettingsController)sender).IsDone)
                Dispatcher.Invoke(Close);
        }
    }
}
