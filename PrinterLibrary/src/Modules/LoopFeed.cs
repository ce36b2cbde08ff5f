/*
 * Reads whether loop creation is on from the loop feed status record, and switches it with the
 * command that record builds, returning the send result.
 */
namespace PrinterLibrary.Modules
{
    /// <summary>
    /// The continuous-feed loop.
    /// </summary>
    public class LoopFeed : PrinterModule<ILoopFeedStatus>
    {
        public LoopFeed(ILoopFeedStatus status, IPrinterConnection connection)
            : base(status, connection)
        {
        }

        public bool EnableLoopCreation => Status.LoopCreationEnabled;

        public bool SetEnableLoopCreation(bool enable)
        {
            return Connection.Send(Status.SetLoopCreationCommand(enable));
        }
    }
}
