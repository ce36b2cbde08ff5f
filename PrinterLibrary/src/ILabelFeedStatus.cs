/*
 * Label feed sensor readings and calibrations, present and top-of-form settings, and commands for
 * feeding, calibrating, cutting and configuring presentation.
 */
namespace PrinterLibrary
{
    public interface ILabelFeedStatus
    {
        byte AASensorCalibration { get; }
        byte AASensorValue { get; }
        /// <summary>
        /// Commands that take no argument are exposed as byte[] properties instead of methods.
        /// </summary>
        byte[] FeedPaperCommand { get; }
        bool IsCutterModel { get; }
        byte PaperOutCalibration { get; }
        byte[] PaperOutCalibrationCommand { get; }
        byte PaperOutSensorValue { get; }
        byte PresentCount { get; }
        PresentMode PresentMode { get; }
        byte PresentTimer { get; }
        byte TOFSensorCalibration { get; }
        TOFSensorType TOFSensorMode { get; }
        byte[] ToggleCutterCommand { get; }

        /// <summary>
        /// Takes a signed short, so the step count can be negative.
        /// </summary>
        byte[] MoveTagCommand(short dwBySteps);
        byte[] SetPresentModeCommand(PresentMode mode);
        byte[] SetPresentOnCountCommand(int numLabels);
        byte[] SetPresentTimerCommand(int seconds);
        byte[] SetTOFModeCommand(TOFSensorType mode);
    }
}
