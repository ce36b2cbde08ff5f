/*
 * Lists update-check states; None is the zero value, so an unset UpdateState reads as None.
 */
namespace PrintHub.ViewModel
{
    public enum UpdateState
    {
        None,
        Checking,
        CheckingAlpha,
        UpdateFailed,
        NoUpdates,
        UpdatesFound,
        UpdaterMissing
    }
}
