using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxroVex.Discography
{
    /// <summary>
    /// Holds an artist's albums with their tracks. It can reorder the albums by year, count all
    /// their tracks and reduce them to one entry per track name. Dump writes the artist line and
    /// then each album through Album.Dump to a log4net logger.
    /// </summary>
    public class Discography
    {
        public string Artist { get; private set; }
        public List<Album> Albums { get; private set; }

        public Discography(string artist)
        {
            Artist = artist;
            Albums = new List<Album>();
        }

        /// <summary>
        /// Order <see cref="Albums"/> by year of its release descending.
        /// </summary>
        public void OrderByYearDescending()
        {
            Albums = Albums.OrderByDescending(a => a.Year).ToList();
        }

        /// <summary>
        /// Returns the overall number of tracks in this discography.
        /// </summary>
        public int Count
        {
            get
            {
                return (from a in Albums from t in a.Tracks select t).Count();
            }
        }

        /// <summary>
        /// Returns the tracks of this discography without duplicates:
        /// For each track name, the oldest release of that track is taken.
        /// </summary>
        public List<AlbumTrack> GetUniqueDiscography()
        {
            List<AlbumTrack> result = new List<AlbumTrack>();

            ILog log = LogManager.GetLogger("AutoLoad.Discography.Unique");

            // Groups track versions across all albums by lower-cased name, so "Intro" and "intro"
            // fall together. Groups come out in order of first appearance, which sets the order of
            // the result.
            var groupedByTrackName = from album in Albums
                                     from track in album.Tracks
                                     let d = new { album = album, track = track }
                                     group d by d.track.Name.ToLower() into trackGroup
                                     select trackGroup;

            foreach (var t in groupedByTrackName)
            {
                // The stable sort keeps album order among equal years. A year of 0 or less is
                // skipped when a positive year exists: years 0, 1999 and 2003 pick 1999, and if
                // all years are 0, the first version is taken.
                var trackVersionsOrderdByAlbumYear = t.OrderBy(e => e.album.Year).ToList();
                var firstRelease = trackVersionsOrderdByAlbumYear.Where(e => e.album.Year > 0).FirstOrDefault();
                if (firstRelease == null) // then take whatever comes first
                {
                    firstRelease = trackVersionsOrderdByAlbumYear.First();
                }
                // A new track is built rather than reusing the album's one, and the album name is
                // stored on it, since a track alone carries no album.
                AlbumTrack track = new AlbumTrack(firstRelease.track.TrackNumber, firstRelease.track.Name);
                track.AlbumName = firstRelease.album.Name;
                result.Add(track);
                log.Debug(track.ToStringDetailed());
            }

            return result;
        }

        public override string ToString()
        {
            return string.Format("Discography for {0}:", Artist);
        }

        public string Dump()
        {
            StringBuilder b = new StringBuilder();
            Dump(LogManager.GetLogger("AutoLoad.Discography"));
            return b.ToString();
        }

        internal void Dump(ILog log)
        {
            log.Debug(ToString());
            foreach (Album a in Albums)
            {
                a.Dump(log);
            }
        }
    }
}
