/*
 * Ranks error severity, ascending from Ignored (0) to Critical (4).
 */
namespace PrintHub.Model
{
    public enum ErrorPriority
    {
        Ignored,
        Low,
        Medium,
        High,
        Critical
    }
}
