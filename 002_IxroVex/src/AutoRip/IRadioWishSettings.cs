namespace AutoRip
{
    /// <summary>
    /// Bitrates (kbit/s) of the streams wish hunting may record.
    /// </summary>
    public interface IRadioWishSettings
    {
        int ObserverMaxMp3Bitrate { get; }
        int ObserverMinMp3Bitrate { get; }
        int ObserverMaxAacBitrate { get; }
        int ObserverMinAacBitrate { get; }
        bool ObserverIsAacEnabled { get; }
    }
}
