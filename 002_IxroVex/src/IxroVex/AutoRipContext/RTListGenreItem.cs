/*
 * Holds a genre label's display data and also keeps the genre's UID from the Genre it was built
 * from.
 */
using jData.broadcast;

namespace IxroVex.AutoRipContext
{
    public class RTListGenreItem : RTListLabelItem
    {
        public RTListGenreItem(Genre gnr)
            : base(gnr)
        {
            GenreUID = gnr.genreUID;
        }

        public string GenreUID { get; set; }
    }
}
