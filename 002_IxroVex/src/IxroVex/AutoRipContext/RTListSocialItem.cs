using System;
using jData.broadcast.radio;
using AutoRip;

namespace IxroVex.AutoRipContext
{
    /// <summary>
    /// Social radio entry; always treated as downloading and never recording or wish hunting.
    /// </summary>
    public class RTListSocialItem : RTListItem, IEquatable<RTListSocialItem>
    {
        protected string _socialRadioName;
        protected string _artistTitle;
        protected int _downloadedPercent;
        protected int _id = -1;

        public RTListSocialItem(string radioName, string artistTitle, int id)
        {
            _socialRadioName = radioName;
            _artistTitle = artistTitle;
            _downloadedPercent = 0;
            _id = id;
            // The UID comes from the hash of name and ID, so equal entries get the same UID, and
            // it is not updated if Name or Id changes later.
            UId = GetHashCode().ToString();
        }


        public RTListSocialItem(SocialRadioListItem socItm)
        {
            // This constructor sets only the UID: the name stays null and the ID stays -1.
            UId = socItm.socialRadioUID;
        }

        public string UId { get; set; }

        /// <summary>
        /// This SocialRadio-ListItem is not Navigable, because RTListViewItem doesn't need/know the actual source playlink
        /// </summary>
        public override bool IsNavigable
        {
            get { return false; }
        }


        /// <summary>
        /// Indicates an active Stream, eg a Stream which is in IsStreaming/IsRecording state or which is downloading
        /// </summary>
        public bool IsActive
        {
            // Always true, because IsDownloading is always true.
            get { return IsDownloading; }
        }

        /// <summary>
        /// a Social Radio List Item is never Wish Hunting
        /// </summary>
        public override bool IsWishHunting
        {
            get { return false; }
        }

        /// All RTListSocial Items are downloaded
        public bool IsDownloading
        {
            get { return true; }
        }

        public override string Name
        {
            get { return _socialRadioName; }
            set { if (_socialRadioName != value) { _socialRadioName = value; Notify("Name"); } }
        }

        public string ArtistTitle
        {
            get { return _artistTitle; }
            set { if (_artistTitle != value) { _artistTitle = value; Notify("ArtistTitle"); } }
        }

        public int DownloadedPercent
        {
            get { return _downloadedPercent; }
            set
            {
                if (_downloadedPercent != value)
                {
                    _downloadedPercent = value;
                    Notify("DownloadedPercent");
                    Notify("DownloadPercentText");
                }
            }
        }

        //download percentage is currently delivered oonly on C++ side so use a hack to display it for now
        public String DownloadPercentText
        {
            get
            {
                return String.Format("({0}%)", DownloadedPercent);
            }
        }

        //Never recording a social item - for now
        public RecordingStateType RecordingState
        {
            get { return RecordingStateType.noRecording; }
        }

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }   

        #region Object Equality

        public override bool Equals(object obj)
        {
            if (obj is RTListSocialItem)
            {
                RTListSocialItem itm = (RTListSocialItem)obj;

                return Equals(itm);
            }
            return false;
        }

        public bool Equals(RTListSocialItem other)
        {
            if (other == null)
            {
                return false;
            }

            if (this == other)
            {
                return true;
            }

            // Equality uses ID and name, so changing either changes equality and the hash code; do
            // not do that while the item is in a hashed collection.
            return this.Id == other.Id
                && this.Name == other.Name;
        }


        public override int GetHashCode()
        {
            // Example: name hash h and ID 5 give (h * 397) ^ 5.
            return (((unchecked(0 * 397) ^ (Name != null ? Name.GetHashCode() : 0)) * 397) ^ Id);
        }
        #endregion
    }
}
