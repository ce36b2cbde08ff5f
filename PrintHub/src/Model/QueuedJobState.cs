namespace PrintHub.Model
{
	/// <summary> This emum represents the transitory states for a queued job in this application.
    /// </summary>
    public enum QueuedJobState
	{
		/// <summary>
		/// Queued is the zero value, so a default field reads as Queued.
		/// </summary>
		Queued,
		Printing,
		Cancelling,
		Finished
	}

}
