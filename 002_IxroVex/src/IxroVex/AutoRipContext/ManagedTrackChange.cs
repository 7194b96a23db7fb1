namespace IxroVex.AutoRipContext
{
    /// <summary>
    /// A track change announced on a stream that holds a wished track; it starts a wish hunting
    /// recording of that stream.
    /// </summary>
    public class ManagedTrackChange
    {
        public string Artist { get; set; }
        public string Title { get; set; }
        /// <summary>The stream's tag text announcing the track.</summary>
        public string TagsChanged { get; set; }
    }
}
