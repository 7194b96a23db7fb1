/*
 * Represents one station in a list. Stream data sits in an RTStreamItem, and the item adds the
 * now-playing artist and title, play-time counters, and listening, downloading, wish-hunting,
 * continuous and recording-timer flags. The constructor fills these from a StreamListItem, and
 * UpdateFlagsFromRippingItem later copies the flags from an RTRippingItem. Setters raise
 * notifications only on real changes and also notify derived properties such as TrackTime,
 * TrackName or IsTrackTimeVisible, which are computed from the stored fields. getDisplayItem
 * lazily builds a Radio_LivingItemDisplayData and refreshes it on each call. Two items are equal
 * when their stream UIDs match.
 */
using System;
using SolneTor;
using jData.broadcast.radio;
using IxroVex.Utils;
using GlobalPlayer;

using AutoRip;

namespace IxroVex.AutoRipContext
{
    /// <summary>
    /// RTListServerItem reflects the attributes of a server item, eg a station
    /// </summary>
    public class RTListServerItem : RTListItem, IEquatable<RTListServerItem>
    {
        /// <summary>
        /// Static, so it affects every instance. When it is set, Name is prefixed with the stream
        /// ID and a short stream type code.
        /// </summary>
        public static bool IsDebugShowRipCutSDK { get; set; }

        protected int age = 0;
        protected int continuous_age = 0;
        protected RTStreamItem _streamItem = new RTStreamItem();
        protected string remote_artist = null;
        protected string remote_title = null;
        protected TimeSpan trackTime = TimeSpan.Zero;
        public static readonly int MANUAL_MASK_STATION_ID = 2000000000;
        protected bool isListening = false;
        protected bool isDownloading = false;
        protected bool isRecordingJob = false;
        protected bool isWishHunting = false;
        protected bool isContinous = false;
        /// <summary>
        /// The default neverStarted is treated like streaming by IsTrackNameVisible.
        /// </summary>
        protected eServerStatus serverStatus = eServerStatus.neverStarted;
        protected RecordingStateType recordingState;
        protected int color = 0;
        private Radio_LivingItemDisplayData livingItemDisplayData = null;
        private CachedImage albumCover;
        private CachedServerImage stationLogo;
        private CachedServerImage stationCountryFlag;
        private bool hasHistory;
        /// <summary>
        /// Starts true; the constructor clears it when the list item reports nothing currently
        /// playing.
        /// </summary>
        protected bool preciseAge = true;

        public RTListServerItem()
        {

        }

        public RTListServerItem(StreamListItem streamListItem)
            : base(streamListItem)
        {
            // A null StreamListItem leaves every field at its default, so IsValidStream depends
            // only on what the empty RTStreamItem holds.
            if (streamListItem != null)
            {
                if (streamListItem.stream != null)
                {
                    initItemFromStream(streamListItem.stream);
                }

                if (streamListItem.currentlyPlaying != null)
                {
                    initFromTrackTagsPlayingOnStream(streamListItem.currentlyPlaying);
                }

                if (streamListItem.currentlyPlaying == null)
                {
                    PreciseAge = false;
                }
            }
        }

        void initItemFromStream(jData.broadcast.radio.Stream stream)
        {
            _streamItem.initFromStream(stream);

            // Each call creates fresh image wrappers, and their setters notify StationLogo and
            // StationCountryFlag.
            StationLogo = new CachedServerImage(stream.logo);
            StationCountryFlag = new CachedServerImage(stream.flag);
        }

        private void initFromTrackTagsPlayingOnStream(TrackTagsPlayingOnStream currentlyPlaying)
        {
            if (currentlyPlaying != null)
            {
                remote_artist = currentlyPlaying.artist;
                remote_title = currentlyPlaying.title;
                PreciseAge = currentlyPlaying.preciseAge;
                if (PreciseAge == false && ServerStatus == AutoRip.eServerStatus.streaming)
                {   // reset age to 0 of advertisements -- whose age will return -1 from api -- give it an value of 0 instead of -1
                    Age = 0;
                }
                else
                {

                    // The age from the api is taken as is in this branch, including the -1
                    // mentioned above.
                    Age = currentlyPlaying.age;
                }
                ArtistUID = currentlyPlaying.artistUID;
                // A new cover wrapper is built from coverURL every time now-playing data is
                // applied.
                AlbumCover = new CachedImage(currentlyPlaying.coverURL, true);
            }
        }

        #region Item
        public RTStreamItem StreamItem
        {
            get { return _streamItem; }
        }

        public string getLivingItemBroadcastUID()
        {
            if (_streamItem == null)
            {
                return String.Empty;
            }

            return _streamItem.StreamUID;
        }

        /// <summary>
        /// The display data is created once, and only for a valid stream, so this returns null
        /// until the stream has a UID or setLivingItemDisplayData supplies one. PreciseAge is
        /// copied only at creation. IsPlaying, ShowPlayTime, Path and the navigation URL are
        /// refreshed on every call.
        /// </summary>
        public override ItemDisplayData getDisplayItem()
        {
            if (livingItemDisplayData == null && IsValidStream)
            {
                livingItemDisplayData = new Radio_LivingItemDisplayData(getLivingItemBroadcastUID(), StreamItem, ResourceName, ViewPath, NavigationUrl);
                livingItemDisplayData.PreciseAge = PreciseAge;
                livingItemDisplayData.ShowPlayTime = IsTrackTimeVisible;
            }

            if(livingItemDisplayData != null)
            {
                livingItemDisplayData.IsPlaying = IsListening;
                livingItemDisplayData.ShowPlayTime = IsTrackTimeVisible;
                livingItemDisplayData.Path = ViewPath;
                livingItemDisplayData.LivingItemNavigationUrl = NavigationUrl;
            }

            return livingItemDisplayData;
        }

        public void setLivingItemDisplayData(Radio_LivingItemDisplayData itemDisplayData)
        {
            // Replaces any cached display data and attaches this item to it. A null argument
            // throws on the next line.
            livingItemDisplayData = itemDisplayData;
            livingItemDisplayData.setAttachedTabPlayingItem(this);
        }

        public bool HasSongHistory
        {
            get
            {
                return hasHistory;
            }
            set
            {
                if (value != hasHistory)
                {
                    hasHistory = value;
                    Notify("HasSongHistory");
                }
            }
        }

        public CachedImage AlbumCover
        {
            get
            {
                return albumCover;
            }
            private set
            {
                SetAndNotify(ref albumCover, value, "AlbumCover");
            }
        }

        public CachedServerImage StationLogo
        {
            get
            {
                return stationLogo;
            }
            set
            {
                SetAndNotify(ref stationLogo, value, "StationLogo");
            }
        }

        public CachedServerImage StationCountryFlag
        {
            get
            {
                return stationCountryFlag;
            }
            set
            {
                SetAndNotify(ref stationCountryFlag, value, "StationCountryFlag");
            }

        }


        #endregion

        #region Name (StreamName, ContextNumber, Recording Pattern)

        /// <summary>
        /// We want to show the name otherwise
        /// </summary>
        public override bool IsNavigable
        {
            get { return false; }
        }


        /// <summary>
        /// Only the getter is overridden; assignments go to the RTListItem setter, which stores
        /// nothing. Example with the debug flag set: StreamID 42, an icyAAC stream and MetaTags
        /// true give "42 SC " followed by the stream name.
        /// </summary>
        public override string Name
        {
            get {
                if (false == IsValidStream)
                {
                    return null;
                }

                if (IsDebugShowRipCutSDK)
                {
                    return this.GetDebugStreamTypeEx(/*bVerbose*/false) + " " + StreamItem.StreamName;
                }
                else
                {
                    return StreamItem.StreamName;
                }
            }
        }

        #endregion


        #region IsDownloading

        public override bool IsDownloading
        {
            // Masked by IsValidStream, so an item without a stream UID never reports downloading
            // even if the flag was set.
            get { return IsValidStream && isDownloading; }
            set
            {
                if (isDownloading != value)
                {
                    isDownloading = value;
                    // TrackTime and TrackName are notified too, because IsActive, which they read,
                    // depends on this flag.
                    Notify("IsDownloading");
                    Notify("TrackTime");
                    Notify("TrackName");
                }
            }
        }

        #endregion

        #region IsWishHunting
        public override bool IsWishHunting
        {
            get { return isWishHunting; }
            set
            {
                if (value != isWishHunting)
                {
                    isWishHunting = value;
                    // The station icon index depends on this flag, so it is re-notified.
                    Notify("IconIndexStationType");
                    Notify("TrackName");
                }
            }
        }

        public bool IsValidStream
        {
            // A stream counts as valid once its StreamUID is non-null; an empty UID still counts
            // as valid.
            get { if (StreamItem != null && StreamItem.StreamUID != null) return true; else return false; }
        }
        #endregion

        #region Age

        public void ResetPlayTimeValue()
        {
            // Only imprecise ages are reset; a precise age reported by the server is left alone.
            if (PreciseAge == false)
            {
                Age = 0;
            }
        }

        /// <summary>
        /// Station states
        /// </summary>
        public AutoRip.eServerStatus ServerStatus
        {
            get { return serverStatus; }
            set
            {
                if (value != serverStatus)
                {
                    serverStatus = value;
                    Notify("ServerStatus");
                    Notify("TrackName");
                    Notify("IsTrackTimeVisible");
                }
            }
        }

        public void IncreaseAge()
        {
            // age grows on every call, while continuous_age grows only while the item is
            // continuous and active. Example: after 90 calls while continuous and active, both
            // equal 90 and TrackTime shows 1:30. If IsActive is false, the continuous counter and
            // the displayed time stay put.
            if (IsContinous && IsActive)
            {
                continuous_age++;
            }
            age++;
            Notify("TrackTime");
        }

        public int ContinuousAge
        {
            get { return continuous_age; }
            set
            {
                if (continuous_age != value)
                {
                    continuous_age = value;
                    Notify("TrackTime");
                }
            }
        }

        public bool IsTrackTimeVisible
        {
            get
            {
                // Active continuous or timer recordings always show a time. Otherwise a time is
                // shown only when both artist and title are known.
                if (IsActive)
                {
                    if (IsContinous || IsRecordingTimer)
                    {
                        return true;
                    }
                }

                if (String.IsNullOrEmpty(ArtistName) == false && String.IsNullOrEmpty(TitleName) == false)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Same test as the second half of IsTrackTimeVisible: artist and title must both be
        /// non-empty.
        /// </summary>
        public bool IsArtistOrTrackInfoAvailable
        {
            get
            {
                if (String.IsNullOrEmpty(ArtistName) == false && String.IsNullOrEmpty(TitleName) == false)     // #BugTracker 9008
                {
                    return true;
                }

                return false;
            }
        }

        public String ArtistUID { get; set; }

        public bool PreciseAge
        {
            get
            {
                return preciseAge;
            }
            set
            {
                if (preciseAge != value)
                {
                    preciseAge = value;

                    Notify("PreciseAge");
                    Notify("IsTrackTimeVisible");
                }
            }
        }

        public int Age
        {
            get { return age; }
            set
            {
                if (age != value)
                {
                    age = value;
                    Notify("TrackTime");
                    Notify("IsTrackTimeVisible");
                }
            }
        }

        public String ArtistName
        {
            get { return remote_artist; }
            set
            {
                if (remote_artist != value)
                {
                    remote_artist = value;
                    Notify("ArtistName");
                }
            }
        }

        public String TitleName
        {
            get { return remote_title; }
            set
            {
                if (remote_title != value)
                {
                    remote_title = value;
                    Notify("TitleName");
                }
            }
        }

        public TimeSpan TrackTime
        {
            get
            {
                // Both counters are in seconds; the continuous counter wins whenever IsContinous
                // is set, even if it has not advanced.
                if (IsContinous)
                    return TimeSpan.FromSeconds(continuous_age);
                else
                    return TimeSpan.FromSeconds(age);
            }
        }

        #endregion

        #region Downloading

        /// <summary>
        /// Indicates an active Stream, eg a Stream which is in IsStreaming/IsRecording state or which is downloading
        /// There is a Single ItemPlayLayer per Type (Radio, DApp, ...) but this little 
        /// bool gives a the more context based IsActive state
        /// </summary>
        public bool IsActive
        {
            // The non-short-circuit | evaluates both sides. IsDownloading already includes the
            // valid-stream check.
            get { return IsListening | IsDownloading; }
        }

        public bool IsListening
        {
            get { return isListening; }
            set
            {
                if (isListening != value)
                {
                    // Setting this also sets IsPlaying and reports the change, with this stream's
                    // UID, to the shared ItemDisplayAndPlayerBusinessLogic instance before the UI
                    // properties are notified.
                    isListening = value;
                    IsPlaying = value;
                    //update UI
                    ItemDisplayAndPlayerBusinessLogic.Instance.onPlayingStateChanged(getLivingItemBroadcastUID(), value);
                    Notify("TrackName");
                    Notify("TrackTime");
                }
            }
        }

        #endregion

        #region Track Name and RecordingStatus

        public string Genres
        {
            get
            {
                if (StreamItem != null)
                {
                    if (StreamItem.GenreNames != null)
                    {
                        if (StreamItem.GenreNames.Count > 0)
                        {
                            // Joined without spaces, so ["Rock", "Pop"] gives "Rock,Pop". With no
                            // genres the result is an empty string.
                            return string.Join(",", StreamItem.GenreNames.ToArray());
                        }
                    }
                }

                return string.Empty;
            }
        }

        public bool IsTrackNameVisible()
        {
            // Only neverStarted and streaming states can show a track line. It is then shown for
            // continuous items, for items with both artist and title, or for items with at least
            // one genre name.
            if (ServerStatus == eServerStatus.neverStarted ||
                ServerStatus == eServerStatus.streaming)
            {
                if (IsContinous == true)
                {
                    return true;
                }

                if (String.IsNullOrEmpty(ArtistName) == false && String.IsNullOrEmpty(TitleName) == false)
                {
                    return true;
                }

                if (StreamItem != null
                    && StreamItem.GenreNames != null
                    && StreamItem.GenreNames.Count > 0)
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsRecordingTimer
        {
            get { return isRecordingJob; }
            set { if (value != isRecordingJob) { isRecordingJob = value; Notify("TrackName"); } }
        }

        /// <summary>
        /// Plain auto-property that raises no notification of its own. The other setters that raise
        /// "TrackName" make bindings re-read whatever is stored here.
        /// </summary>
        public String TrackName { get; set; }

        public bool IsContinous
        {
            get { return isContinous; }
            set { if (value != isContinous) { isContinous = value; Notify("TrackName"); } }
        }

        public int IconIndexStationType
        {
            get
            {
                // Precedence is blacklist (3), then wish hunting (4 when favored or
                // sibling-favored, else 1), then the favorite type alone (2, 7, 8 or 9), otherwise
                // 0. StreamItem is dereferenced without a null check.
                if (StreamItem.IsBlackedListed)
                {
                    return 3;
                }
                else
                {
                    if (IsWishHunting)
                    {
                        if(StreamItem.FavType == RTStreamItem.FavoriteType.favored || StreamItem.FavType == RTStreamItem.FavoriteType.siblingFavored)
                        {
                            return 4;
                        }
                        else
                        {
                            return 1;
                        }
                    }
                    else if (StreamItem.FavType == RTStreamItem.FavoriteType.favored)
                    {
                        return 2;
                    }
                    else if (StreamItem.FavType == RTStreamItem.FavoriteType.favoredElsewhere)
                    {
                        return 7;
                    }
                    else if (StreamItem.FavType == RTStreamItem.FavoriteType.siblingFavored)
                    {
                        return 8;
                    }
                    else if (StreamItem.FavType == RTStreamItem.FavoriteType.siblingFavoredElsewhere)
                    {
                        return 9;
                    }
                }

                return 0;
            }
        }

        public AutoRip.RecordingStateType RecordingState
        {
            get { return recordingState; }
            set { if (recordingState != value) { recordingState = value; Notify("RecordingState"); Notify("TrackName"); } }
        }

        #endregion

        /// <summary>
        /// Colors from broadcasparts.xml file (for cutsdk)
        /// </summary>
        public int Color
        {
            get
            {
                return color;
            }
            // Stored without change notification.
            set
            {
                color = value;
            }
        }

        #region Debugging helpers
        String GetDebugStreamTypeEx(bool /*bVerbose*/ bVerbose)
        {
            return StreamItem.StreamID.ToString() + " " +
                this.GetDebugStreamType(/*bVerbose*/bVerbose);
        }

        String GetDebugStreamType(bool /*bVerbose*/ bVerbose)
        {
            String sSF_SC;
            // SC when the stream carries meta tags, SF otherwise; the ASF types always report WF.
            // A verbose example: icyMp3 without meta tags gives "ICY_MP3 (SF)".
            sSF_SC = StreamItem.MetaTags ? "SC" : "SF";

            if (bVerbose)
            {
                switch (StreamItem.StreamType)
                {
                    case AutoRip.eStreamType.icyMp3: return "ICY_MP3 (" + sSF_SC + ")";   // ICY MP3, internal use only (do not evaluate)
                    case AutoRip.eStreamType.icyAAC: return "ICY_AAC (" + sSF_SC + ")";   // current supported streaming type
                    case AutoRip.eStreamType.asfWma: return "ASF_WMA (WF)";    // ASF streaming formats
                    case AutoRip.eStreamType.asfMp3: return "ASF_MP3 (WF)";
                    case AutoRip.eStreamType.mp3: return "MP3 (" + sSF_SC + ")";   // streaming Mp3
                    default: return "unknown stream type";
                }
            }
            else
            {
                switch (StreamItem.StreamType)
                {
                    case AutoRip.eStreamType.icyMp3: // ICY MP3, internal use only (do not evaluate)
                    case AutoRip.eStreamType.icyAAC: // current supported streaming type
                    case AutoRip.eStreamType.mp3: // streaming Mp3
                        return sSF_SC;

                    case AutoRip.eStreamType.asfWma:    // ASF streaming formats
                    case AutoRip.eStreamType.asfMp3:
                        return "WF";
                    default: return "??";
                }
            }
        }

        #endregion

        #region Object Equality

        public override bool Equals(object obj)
        {
            if (obj is RTListServerItem)
            {
                RTListServerItem itm = (RTListServerItem)obj;

                return Equals(itm);
            }
            return false;
        }

        public bool Equals(RTListServerItem other)
        {
            if (other == null)
            {
                return false;
            }

            // Reference check before the UID comparison. Two items whose StreamUIDs are both null
            // compare equal, and StreamItem is dereferenced on both sides.
            if (this == other)
            {
                return true;
            }

            return this.StreamItem.StreamUID == other.StreamItem.StreamUID;
        }

        public override int GetHashCode()
        {
            // Matches Equals: equal UIDs give equal hashes, and every item without a UID hashes to
            // 1.
            if (StreamItem != null)
            {
                if (StreamItem.StreamUID != null)
                {
                    return StreamItem.StreamUID.GetHashCode();
                }
            }

            return 1;
        }
        #endregion


        /// <summary>
        /// Each assignment goes through its setter, so only changed flags raise notifications, and
        /// a changed IsListening also reaches the player business logic.
        /// </summary>
        public void UpdateFlagsFromRippingItem(RTRippingItem rippingItem)
        {
            this.IsDownloading = rippingItem.IsDownloading;
            this.IsListening = rippingItem.IsListening;
            this.IsWishHunting = rippingItem.IsWishHunting;
            this.IsContinous = rippingItem.IsContinous;
            this.IsRecordingTimer = rippingItem.IsRecordingTimer;
        }

        #region Printout
        public override string ToString()
        {
            // base.ToString() is RTListItem's version and gives "ItemID:<n>". A full result looks
            // like "\tItemID:5\r\n\tStreamItem-> …\r\n\tTrackInfo-> Artist:A Title:T Age:12".
            String res = "\t" + base.ToString();

            if (StreamItem != null)
            {
                res += "\r\n\tStreamItem-> " + StreamItem.ToString();
            }

            res += "\r\n\tTrackInfo-> Artist:" + ArtistName
                   + " Title:" + TitleName
                   + " Age:" + Age.ToString();

            return res;
        }
        #endregion
    }

}
