namespace PrintHub.ViewModel {
    using System.Collections.Generic;
    using ElreVel.UI.WPF;
    using ElreVel.UI.WPF.MVVM;
    using PrinterLibrary.Modules;

    public partial class RfidCalibrationResultsWrapper : ViewModelBase, IControlWindow {
        private readonly RfidCalibration _calibration;
        private WindowSettingsController _controller;

        /// <summary>
        /// Before a printer is known: no calibration and no results.
        /// </summary>
        public RfidCalibrationResultsWrapper() {
        }

        public RfidCalibrationResultsWrapper(RfidCalibration calibration) {
            _calibration = calibration;
        }

        public IList<RfidCalibrationPoint> CalibrationResult => _calibration?.CalibrationResult;

        /// <summary>
        /// Made when a window is opened for the results.
        /// </summary>
        public WindowSettingsController Controller => _controller ?? (_controller = new WindowSettingsController("RFID Calibration"));

        public bool Calibrate() {
            var result = _calibration.Calibrate();
            OnPropertyChanged(nameof(CalibrationResult));
            return result;
        }
    }
}
