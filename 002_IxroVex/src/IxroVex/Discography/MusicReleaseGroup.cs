using log4net;

namespace IxroVex.Discography
{
    /// <summary>
    /// A MusicBrainz entity oriented at release-groups.
    /// </summary>
    public class MusicReleaseGroup
    {
        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        /// <param name="musicBrainzId"></param>
        /// <param name="name"></param>
        public MusicReleaseGroup(string musicBrainzId, string name)
        {
            // Id and name are fixed after construction; the other properties start empty or at 0
            // until the parser sets them.
            this.musicBrainzId = musicBrainzId;
            this.name = name;
            UrlToCoverPicture = string.Empty;
            // 0 stands for an unknown year; the parser leaves it at 0 when the response field is
            // empty.
            ReleaseYear = 0;
            ASIN = string.Empty;
        }

        /// <summary>
        /// The ID used for reference in MusicBrainz.
        /// </summary>
        public string MusicBrainzId
        {
            get
            {
                return this.musicBrainzId;
            }
        }
        private string musicBrainzId;

        /// <summary>
        /// The name of this entity.
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }
        }
        private string name;

        /// <summary>
        /// Returns the URL to the album cover picture.
        /// </summary>
        public string UrlToCoverPicture
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the year of publication for the release-group.
        /// </summary>
        public int ReleaseYear
        {
            // 0 when no year was given; Discography.GetUniqueDiscography treats 0 as unknown.
            get;
            set;
        }

        ///<summary>
        ///Returns the ASIN for the group's USA release.
        /// </summary>
        public string ASIN
        {
            get;
            set;
        }
    }
}
