namespace PrintHub.ViewModel {
    using ElreVel.UI.WPF;
    using ElreVel.UI.WPF.MVVM;
    using Torlafen.Print.Modules;

    public partial class RfidCalibrationResultsWrapper : ViewModelBase, IControlWindow {
    }
}
