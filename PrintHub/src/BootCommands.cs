namespace PrintHub
{
	/// <summary>
	/// Enum indicating the desired print hub startup commands.
	/// </summary>
	public enum BootCommands
	{
		/// <summary>
		/// Restore the main window from a minimized or hidden state.
		/// </summary>
		UnMinimize
	}
}
