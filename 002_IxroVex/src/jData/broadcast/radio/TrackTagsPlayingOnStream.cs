namespace jData.broadcast.radio
{
    /// <summary>
    /// The track a stream plays now.
    /// </summary>
    public class TrackTagsPlayingOnStream
    {
        public string artist;
        public string title;
        public string artistUID;
        public string coverURL;
        /// <summary>Seconds since the track began.</summary>
        public int age;
        /// <summary>False when the age is only estimated (e.g. during advertisements).</summary>
        public bool preciseAge;
    }
}
