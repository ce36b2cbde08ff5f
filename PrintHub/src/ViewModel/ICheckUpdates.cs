/*
 * Declares one interface exposing a single read-only boolean for implementers to supply.
 */
namespace PrintHub.ViewModel
{
    public interface ICheckUpdates
    {
        bool ShouldCheckForUpdates { get; }
    }
}
