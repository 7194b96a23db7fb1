using log4net;
using System.Collections.Generic;

namespace IxroVex.Discography
{
    /// <summary>
    /// An album with its year and a mutable track list; callers add tracks to Tracks directly.
    /// </summary>
    public class Album
    {
        public string Name { get; private set; }
        public int Year { get; private set; }
        public List<AlbumTrack> Tracks { get; private set; }

        /// <summary>
        /// Constructs a new instance of <see cref="Album"/>.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="year"></param>
        public Album(string name, int year)
        {
            Name = name;
            Year = year;
            // Always starts as an empty list, so Tracks is never null unless a caller replaces it.
            Tracks = new List<AlbumTrack>();
        }

        /// <summary>
        /// Returns a string representation of this instance.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("{0} ({1}):", Name, Year);
        }

        /// <summary>
        /// Writes the album line with 2-space indentation and each track with 4 spaces, at debug
        /// level.
        /// </summary>
        internal void Dump(ILog log)
        {
            log.Debug("  " + ToString());
            foreach (AlbumTrack t in Tracks)
            {
                log.Debug("    " + t.ToString());
            }
        }

    }
}
