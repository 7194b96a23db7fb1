using jData.broadcast;

namespace IxroVex.AutoRipContext
{
    /// <summary>
    /// Label item for an artist.
    /// </summary>
    public class RTListArtistItem : RTListLabelItem
    {
        public RTListArtistItem(Artist artist)
            : base(artist)
        {
        }
    }
}
