namespace PrinterLibrary.Modules
{
    /// <summary>
    /// The continuous-feed loop and its sensor calibration.
    /// </summary>
    public class LoopFeed
    {
        private readonly ILoopFeedStatus _status;
        private readonly IPrinterConnection _connection;

        public LoopFeed(ILoopFeedStatus status, IPrinterConnection connection)
        {
            _status = status;
            _connection = connection;
        }

        public byte MaxLoopCalibration => _status.MaxLoopCalibration;
        public byte MidLoopCalibration => _status.MidLoopCalibration;
        public byte MinLoopCalibration => _status.MinLoopCalibration;
        public bool EnableLoopCreation => _status.LoopCreationEnabled;

        public bool SetEnableLoopCreation(bool enable)
        {
            return _connection.Send(_status.SetLoopCreationCommand(enable));
        }

        public bool CalibrateLoop()
        {
            return _connection.Send(_status.LoopCalibrationCommand);
        }
    }
}
