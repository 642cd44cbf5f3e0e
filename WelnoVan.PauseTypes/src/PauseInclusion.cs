namespace WelnoVan.PauseTypes
{
    /// <summary>
    /// Picks which list of a PausingListing is selected.
    /// </summary>
    public enum PauseInclusion
    {
        Pause       = 0,
        DontPause   = 1,
    };
}
