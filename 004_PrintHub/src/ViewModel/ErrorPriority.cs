namespace PrintHub.ViewModel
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
