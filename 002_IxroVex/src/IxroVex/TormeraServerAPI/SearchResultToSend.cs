/*
 * Holds one search hit as a flat set of public values, with a constructor that gives every member
 * a non-null or numeric default before a caller fills it in.
 */
using jData.media;

namespace IxroVex.TormeraServerAPI
{
    public class SearchResultToSend
    {
        public string plugin { get; set; }
        public string artistName { get; set; }
        public string titleName { get; set; }
        public string fullName { get; set; }
        public string duration { get; set; }
        public bool isVideo { get; set; }
        public int position { get; set; }
        public int ratingByUsersInSource { get; set; }
        public int viewsByUsersInSource { get; set; }
        public bool hasSeparateArtistsAndTitles { get; set; }
        /// <summary>
        /// Readonly, so this reference is set only by the constructor and cannot be replaced by
        /// another instance later.
        /// </summary>
        public readonly ResolvingInformation resolvingInformation;
        public string uploader { get; set; }

        public SearchResultToSend()
        {
            this.plugin = string.Empty;
            this.artistName = string.Empty;
            this.titleName = string.Empty;
            this.fullName = string.Empty;
            this.duration = string.Empty;
            this.isVideo = false;
            // Position, rating and views start at -1 rather than 0, so a real zero stays
            // distinguishable from a value never assigned.
            this.position = -1;
            this.ratingByUsersInSource = -1;
            this.viewsByUsersInSource = -1;
            this.hasSeparateArtistsAndTitles = false;
            this.resolvingInformation = new ResolvingInformation();
            this.uploader = string.Empty;
        }
    }

}
