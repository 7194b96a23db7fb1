namespace AutoRip
{
    /// <summary>
    /// Stream formats; the names come from the server ("mp3", "icyAAC"...) and from the WMA checks.
    /// </summary>
    public enum eStreamType
    {
        unknown,
        mp3,
        icyMp3,
        icyAAC,
        asfWma,
        asfMp3,
        windowsmedia,
        wmasf,
        ST_WMA,
        ST_WMA_HIRES
    }
}
