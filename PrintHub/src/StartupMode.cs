namespace PrintHub
{
	/// <summary>
	/// Enum indicating the desired print hub startup mode.
	/// </summary>
	public enum StartupMode
	{
        /// <summary>
        /// The normal startup mode
        /// </summary>
        Normal,

        /// <summary>
        /// Print External Job
        /// </summary>
        Print,
		
        /// <summary>
        /// Print External Job and fail
        /// </summary>
        PrintFailNoCartridge,

        /// <summary>
        /// First Install Mode
        /// </summary>
        FirstInstall,

        /// <summary>
        /// Special Mode for compatibility with old installs
        /// </summary>
        RegisterIniValues
    }
}
