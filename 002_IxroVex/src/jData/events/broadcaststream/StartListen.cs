namespace jData.events.broadcaststream
{
    /// <summary>
    /// Asks the client to record a stream (wish hunting): it plays a wished track now.
    /// </summary>
    public class StartListen : TormeraAPIEventBase
    {
        public global::jData.broadcaststream.radio.ExtendedStreambase stream;
    }
}
