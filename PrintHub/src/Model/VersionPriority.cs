namespace PrintHub.Model
{
    /// <summary>
    /// Defines priority of Hub alpha/beta/release versions
    /// </summary>
    public enum VersionPriority
    {
        /// <summary>
        /// Release is the zero value, so an unset VersionPriority reads as Release.
        /// </summary>
        Release,
        Beta,
        Alpha
    }
}
