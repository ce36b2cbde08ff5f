/*
 * Label printer operations that apply offsets and sensor or present settings, and each of them
 * returns a bool.
 */
namespace PrinterLibrary
{
    public interface ILabelPrinter : ITorlafenPrinter
    {
        bool SendOffsetPrint();
        /// <summary>
        /// Offsets here are sbyte, the same type as the current offsets in IAlignmentStatus.
        /// </summary>
        bool SetCutterOffset(sbyte cutterOffset);
        bool SetHorzOffset(sbyte horzOffset);
        bool SetPresentMode(PresentMode presentMode);
        bool SetPresentOffset(sbyte present);
        bool SetTOFOffset(sbyte tofOffset);
        bool SetTOFSensorType(TOFSensorType tofSensorSelect);
    }
}
