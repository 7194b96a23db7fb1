namespace jData.events.broadcaststream
{
    /// <summary>
    /// The stream a StartListen named no longer plays a wished track.
    /// </summary>
    public class StopListen : TormeraAPIEventBase
    {
        public string streamUID;
    }
}
