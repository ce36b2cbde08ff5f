/*
 * Loop feed calibration values and the loop creation state, with commands to calibrate and to
 * toggle loop creation.
 */
namespace PrinterLibrary
{
    public interface ILoopFeedStatus
    {
        byte[] LoopCalibrationCommand { get; }
        byte MaxLoopCalibration { get; }
        byte MidLoopCalibration { get; }
        byte MinLoopCalibration { get; }
        bool LoopCreationEnabled { get; }
        byte[] SetLoopCreationCommand(bool enable);
    }
}
