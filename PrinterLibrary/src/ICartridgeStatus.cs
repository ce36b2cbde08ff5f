/*
 * Read-only cartridge state, with methods that build command byte arrays for ink-low thresholds,
 * maintenance spit and wipe frequencies, the pen cap timeout and alignment suppression.
 */
namespace PrinterLibrary
{
    public interface ICartridgeStatus
    {
        bool AlignmentNeededSet { get; }
        /// <summary>
        /// Two OEM IDs are exposed, the allowed one and the installed one, and both use the
        /// AllowedCartridgeID type.
        /// </summary>
        AllowedCartridgeID AllowedCartridgeOemID { get; }
        bool CanChangeCartridge { get; }
        ushort CartridgeChanges { get; }
        LogicalCartridgeID CartridgeID { get; }
        bool HasCartridge { get; }
        AllowedCartridgeID InstalledCartridgeOemID { get; }
        int PagesBetweenMaintenanceWipes { get; }
        ushort PenCapTimeout { get; }
        int SecondsBetweenMaintenanceSpits { get; }
        ulong SpitsUsed { get; }
        bool SuppressAlignmentNeeded { get; }

        /// <summary>
        /// Ink-low thresholds take a long spit count, while SpitsUsed is a ulong.
        /// </summary>
        byte[] SetInkLow0Command(long numberOfSpits);
        byte[] SetInkLow1Command(long numberOfSpits);
        byte[] SetMaintenanceSpitsCommand(int secondFrequency);
        byte[] SetMaintenanceWipesCommand(int pageFrequency);
        byte[] SetPenCapTimerCommand(int secondTimeout);
        byte[] SetSuppressAlignmentCommand(bool shouldSuppress);
    }
}
