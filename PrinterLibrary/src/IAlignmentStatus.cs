/*
 * Read-only view of a printer's alignment values, paired with methods that each return a command
 * as a byte array for changing one of them. Current offsets are signed bytes and factory offsets
 * are unsigned shorts.
 */
namespace PrinterLibrary
{
    public interface IAlignmentStatus
    {
        sbyte CutterOffset { get; }
        ushort FactoryCutterOffset { get; }
        ushort FactoryHorzOffset { get; }
        ushort FactoryPresentOffset { get; }
        ushort FactoryTOFOffset { get; }
        sbyte HorzOffset { get; }
        sbyte PresentOffset { get; }
        bool ScanEnabled { get; }
        int ScanSkipCount { get; }
        sbyte TOFOffset { get; }
        /// <summary>
        /// Every setter takes an int even though the matching property is an sbyte or ushort, so
        /// any range checking is left to the implementation.
        /// </summary>
        byte[] SetCutterOffsetCommand(int cutterOffset);
        byte[] SetFactoryCutterOffsetCommand(int cutterOffset);
        byte[] SetFactoryHorizontalOffsetCommand(int horizontalOffset);
        byte[] SetFactoryPresentOffsetCommand(int presentOffset);
        byte[] SetFactoryTofOffsetCommand(int topOfFormOffset);
        byte[] SetHorizontalOffsetCommand(int horizontalOffset);
        byte[] SetHorizontalScanEnabledCommand(bool enabled);
        byte[] SetHorizontalScanSkipCountCommand(int count);
        byte[] SetPresentOffsetCommand(int presentOffset);
        byte[] SetTofOffsetCommand(int topOfFormOffset);
    }

}
