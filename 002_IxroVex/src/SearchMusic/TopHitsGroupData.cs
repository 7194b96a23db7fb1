/*
 * Wraps a server top-hits entry as a result group, keeping its title and artist.
 */
using jData.media;
using jData;

namespace SearchMusic
{
    public class TopHitsGroupData : SearchMusicGroupBase
    {
        public TopHitsGroupData(TopHits topHits) : base(topHits, false)
        {
            TopHitsTitle = topHits.title;
            this.Artist = topHits.artist;
        }

        public string TopHitsTitle { get; private set; }
    }
}
