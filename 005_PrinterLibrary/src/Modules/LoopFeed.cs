namespace PrinterLibrary.Modules
{
    /// <summary>
    /// The continuous-feed loop and its sensor calibration.
    /// </summary>
    public class LoopFeed : PrinterModule<ILoopFeedStatus>
    {
        public LoopFeed(ILoopFeedStatus status, IPrinterConnection connection)
            : base(status, connection)
        {
        }

        public byte MaxLoopCalibration => Status.MaxLoopCalibration;
        public byte MidLoopCalibration => Status.MidLoopCalibration;
        public byte MinLoopCalibration => Status.MinLoopCalibration;
        public bool EnableLoopCreation => Status.LoopCreationEnabled;

        public bool SetEnableLoopCreation(bool enable)
        {
            return Connection.Send(Status.SetLoopCreationCommand(enable));
        }

        public bool CalibrateLoop()
        {
            return Connection.Send(Status.LoopCalibrationCommand);
        }
    }
}
