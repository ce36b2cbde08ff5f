namespace PrintHub.ViewModel
{
    /// <summary>
    /// A process that was started.
    /// </summary>
    public interface IProcess
    {
        System.Diagnostics.Process BackingProcess { get; }
    }
}
