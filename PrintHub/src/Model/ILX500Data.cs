/*
 * Declares one interface with a single readable and writable integer property.
 */
namespace PrintHub.Model
{
    public interface ILX500Data
    {
        int EdgeScanSkipCount {get;set;}

    }
}
