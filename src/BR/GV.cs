namespace BR
{
    /// <summary>
    /// Keys of the saved game values (GameVals).
    /// </summary>
    public enum GV
    {
        HIGHSCORE,
        LASTSCORE,
        CONTINUES,
        ADS_REMOVED,
        COSTUME,
    }

    /// <summary>
    /// The axis a hand moves along.
    /// </summary>
    public enum HandDirection
    {
        Horizontal,
        Vertical,
    }
}
