/*
 * Device-level status covering temperature, error bits, model, OEM and print totals, plus commands
 * for flash pages and model/OEM setup.
 */
using System.IO;

namespace PrinterLibrary
{
    public interface IDeviceInfoStatus
    {
        byte AmbientTemperature { get; }
        byte[] ErrorBits { get; }
        byte ModelNumber { get; }
        byte OEM { get; }
        int RecordNumber { get; }
        uint TotalPrints { get; }

        byte[] GetFlashPageCommand(int pageNumber);
        byte[] GetStatusBytes();
        byte[] StoreFlashPageCommand(int pageNumber);
        byte[] SystemModelOemCommand(byte modelNumber, byte OEM, AllowedCartridgeID oemCartridge);
        /// <summary>
        /// Writes to any TextWriter that the caller passes in.
        /// </summary>
        void WriteStatusData(TextWriter writer);
    }

}
