namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Represents a data source (specifically for use with cloud saved game data.)
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// The first member, so an unset DataSource field reads from cache or network.
        /// </summary>
        ReadCacheOrNetwork,
        ReadNetworkOnly
    }
}
