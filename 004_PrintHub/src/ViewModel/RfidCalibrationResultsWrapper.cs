namespace PrintHub.ViewModel {
    using System.Collections.Generic;
    using ElreVel.UI.WPF;
    using ElreVel.UI.WPF.MVVM;
    using PrinterLibrary.Modules;

    public partial class RfidCalibrationResultsWrapper : ViewModelBase, IControlWindow {
        private readonly RfidCalibration _calibration;

        /// <summary>
        /// Before a printer is known: no calibration and no results.
        /// </summary>
        public RfidCalibrationResultsWrapper() {
        }

        public RfidCalibrationResultsWrapper(RfidCalibration calibration) {
            _calibration = calibration;
        }

        public IList<RfidCalibrationPoint> CalibrationResult => _calibration?.CalibrationResult;

        public WindowSettingsController Controller { get; } = new WindowSettingsController("RFID Calibration");

        public bool Calibrate() {
            var result = _calibration.Calibrate();
            OnPropertyChanged(nameof(CalibrationResult));
            return result;
        }
    }
}
