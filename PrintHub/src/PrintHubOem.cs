namespace PrintHub
{
    /// <summary>
    /// Defines the possible OEM implementations of the Hub application.
    /// </summary>
    public enum PrintHubOem
    {
        /// <summary>
        /// Indicates that the Hub is configured with its own default branding
        /// </summary>
        Torlafen,
        /// <summary>
        /// Indicates that the Hub is configured for the OEM partner
        /// </summary>
        Elvelix
    }
}
