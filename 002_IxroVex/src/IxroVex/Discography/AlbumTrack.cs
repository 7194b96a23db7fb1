namespace IxroVex.Discography
{
    /// <summary>
    /// A track on an album.
    /// </summary>
    public class AlbumTrack
    {
        /// <summary>
        /// The name of the track.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The number of the track.
        /// </summary>
        public int TrackNumber { get; private set; }

        /// <summary>
        /// A track itself is not assigned to an album.
        /// If it's added to another context, *this is the only way to get it's album*.
        /// </summary>
        public string AlbumName { get; set; }

        /// <summary>
        /// Constructs a new <see cref="AlbumTrack"/>.
        /// </summary>
        /// <param name="trackNumber"></param>
        /// <param name="name"></param>
        public AlbumTrack(int trackNumber, string name)
        {
            // AlbumName is left null here and is set only by whoever assigns the track to an album
            // context.
            this.TrackNumber = trackNumber;
            this.Name = name;
        }

        /// <summary>
        /// Returns a culture specific representation of this instance of <see cref="AlbumTrack"/>.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Example: track 3 named "Intro" gives "3. Intro".
            return string.Format("{0}. {1}", TrackNumber, Name);
        }

        /// <summary>
        /// Returns a culture neutral detailed string representation of this instance of <see cref="AlbumTrack"/>.
        /// </summary>
        /// <returns></returns>
        public string ToStringDetailed()
        {
            // Tab-separated key=value pairs; the album part is empty while AlbumName is null.
            return string.Format("title={0}\tnr={1}\talbum={2}", this.Name, this.TrackNumber, AlbumName);
        }
    }
}
