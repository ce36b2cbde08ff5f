/*
 * Exposes the firmware checksum, date and version as strings and the PGA version as an int.
 */
namespace PrinterLibrary
{
    public interface IHC11Status
    {
        string FirmwareChecksum
        {
            get;
        }
        string FirmwareDate
        {
            get;
        }
        string FirmwareVersion
        {
            get;
        }
        int PgaVersion
        {
            get;
        }
    }
}
