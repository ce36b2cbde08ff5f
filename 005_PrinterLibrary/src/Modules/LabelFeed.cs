namespace PrinterLibrary.Modules
{
    /// <summary>
    /// Label feed: sensor and present modes, paper sensor calibration and feeding a label.
    /// </summary>
    public class LabelFeed
    {
        private readonly ILabelFeedStatus _status;
        private readonly IPrinterConnection _connection;

        public LabelFeed(ILabelFeedStatus status, IPrinterConnection connection)
        {
            _status = status;
            _connection = connection;
        }

        public bool IsCutterModel => _status.IsCutterModel;
        public PresentMode PresentMode => _status.PresentMode;
        public TOFSensorType TOFSensorMode => _status.TOFSensorMode;

        public bool CalibratePaperOut()
        {
            return _connection.Send(_status.PaperOutCalibrationCommand);
        }

        public bool FeedPaper()
        {
            return _connection.Send(_status.FeedPaperCommand);
        }

        public bool SetPresentMode(PresentMode mode)
        {
            return _connection.Send(_status.SetPresentModeCommand(mode));
        }

        public bool SetTOFSensorMode(TOFSensorType mode)
        {
            return _connection.Send(_status.SetTOFModeCommand(mode));
        }
    }
}
