/*
 * Reads the label feed's present and top-of-form sensor modes from its status record. Calibration,
 * feeding a label and mode changes each send a command that record builds, and each returns what
 * Connection.Send returns.
 */
namespace PrinterLibrary.Modules
{
    /// <summary>
    /// Label feed: sensor and present modes, paper sensor calibration and feeding a label.
    /// </summary>
    public class LabelFeed : PrinterModule<ILabelFeedStatus>
    {
        public LabelFeed(ILabelFeedStatus status, IPrinterConnection connection)
            : base(status, connection)
        {
        }

        public PresentMode PresentMode => Status.PresentMode;
        public TOFSensorType TOFSensorMode => Status.TOFSensorMode;

        public bool CalibratePaperOut()
        {
            return Connection.Send(Status.PaperOutCalibrationCommand);
        }

        public bool FeedPaper()
        {
            return Connection.Send(Status.FeedPaperCommand);
        }

        public bool SetPresentMode(PresentMode mode)
        {
            // The mode value goes to the record's command builder, which turns it into the bytes
            // that are sent.
            return Connection.Send(Status.SetPresentModeCommand(mode));
        }

        public bool SetTOFSensorMode(TOFSensorType mode)
        {
            return Connection.Send(Status.SetTOFModeCommand(mode));
        }
    }
}
