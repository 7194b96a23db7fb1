/*
 * Builds one list or tile entry for a TV program or a single episode from server list data. Each
 * constructor first runs initDefaultData and then fills in the fields it knows. The entry is
 * linked to shared display data and play data so the player can mark it. Equality and hashing use
 * one identifier: the episode UID for an episode entry, the program UID for a program entry. The
 * business logic uses this to find the user's earlier selection again after a reload.
 */
using System;
using jData;
using jData.broadcast.tv;
using IxroVex;
using SolneTor;
using IxroVex.Utils;
using GlobalPlayer;

namespace TVPrograms
{
    public class TVProgramItem : BroadcastItem, IEquatable<TVProgramItem>
    {
        /// <summary>
        /// Builds a program entry (isEpisode false) or an episode entry (isEpisode true) from a
        /// program and one of its episodes. A program entry shows its latest episode.
        /// initDefaultData must run first because it sets the list lines to null. The assignments
        /// below then overwrite them.
        /// </summary>
        public TVProgramItem(ListItem listItem, Program program, ProgramEpisode episode, bool isEpisode, Action<BroadcastItem> onClicked, string basePath, string resource)
            : base(onClicked)
        {
            Is_TVProgram = true;
            IsSingleEpisode = isEpisode;
            initDefaultData(listItem);

            ResourceName = resource;
            BasePath = basePath;
            EpisodeBroadcastUID = episode.programEpisodeUID;
            // Episode entries keep an empty program UID, so in Equals they can only match through
            // the episode UID.
            programBroadcastUID = isEpisode ? string.Empty : program.programUID;

            BroadcastItemLogo = getThumbnailImage(episode.thumbnailUrl);
            ListViewFirstLine = program.programName + " - " + program.channelName; 
            ListViewSecondLine = episode.episodeName; 
            ListViewThirdLine = formatEpisodeDateAndTime(episode); 
            DisplayDate = episode.displayDate;
            DurationMins = episode.durationMins;
            // Both kinds use the same two tile lines but swap which one is big. Episode entries
            // put the episode name in the big line. Program entries put the program and channel
            // line in the big line.
            if (isEpisode)
            {
                TilesLowerBandText_FirstLine_Small = ListViewFirstLine;
                TilesLowerBandText_SecondLine_Big = episode.episodeName;
            }
            else
            {
                TilesLowerBandText_FirstLine_Big = ListViewFirstLine;
                TilesLowerBandText_SecondLine_Small = episode.episodeName;
            }
            // A negative episode count from the server is stored as 0.
            EpisodesCount = (program.episodeCount > 0 ? program.episodeCount : 0);
            AllEpisodesNavigationUri = listItem.navigationURL;
            ChannelName= program.channelName;    
        }

        /// <summary>
        /// Builds an entry for the episode list of one program. It has no click action. If
        /// listItem.episode is null, EpisodeBroadcastUID stays null and all three list lines stay
        /// null from initDefaultData.
        /// </summary>
        public TVProgramItem(EpisodeDetailListItem listItem, string basePath, string resource)
            : base(null)
        {
            Is_TVProgram = true;
            IsSingleEpisode = true;
            initDefaultData(listItem);

            ResourceName = resource;
            BasePath = basePath;

            if (listItem.episode != null)
            {
                EpisodeBroadcastUID = listItem.episode.programEpisodeUID;
                BroadcastItemLogo = getThumbnailImage(listItem.episode.thumbnailUrl);
                ListViewFirstLine = listItem.episode.episodeName;
                ListViewSecondLine = formatEpisodeDateAndTime(listItem.episode);
                ListViewThirdLine = null;
                DisplayDate= listItem.episode.displayDate;
                DurationMins = listItem.episode.durationMins;
                TilesLowerBandText_FirstLine_Big = formatEpisodeNameAndTime(listItem.episode);
                TilesLowerBandText_SecondLine_Small = listItem.episode.description;
            }
        }

        private void initDefaultData(ListItem listItem)
        {
            updateFromListItem(listItem);

            NavigationUrl = listItem.navigationURL;
            ListViewFirstLine = null;
            ListViewSecondLine = null;
            ListViewThirdLine = null;
            PlayableUrl = string.Empty;
        }

        /// <summary>
        /// A URI starting with "/" is treated as relative to the server and gets a
        /// CachedServerImage. Any other non-empty URI gets a CachedImage. A null or empty URI gives
        /// no image.
        /// </summary>
        public static CachedImageBase getThumbnailImage(string uri)
        {
            if (string.IsNullOrEmpty(uri) == true)
            {
                return null;
            }
            else if (uri.StartsWith("/"))
            {
                return new CachedServerImage(uri);
            }
            return new CachedImage(uri);
        }
        public string ResourceName { get; set; }
        public string BasePath { get; set;  }
        public string NavigationUrl { get; set; }
        public string ChannelName { get; set; }
        public bool IsSingleEpisode { get; private set; }
        public string PlayableUrl { get; set; }

        public string EpisodeBroadcastUID { get; private set; }
        public string ListViewFirstLine { get; private set; }
        public string ListViewSecondLine { get; private set; }
        public string ListViewThirdLine { get; private set; }

        /// <summary>
        /// Entries of different kinds are never equal. For example, two program entries with the
        /// same program UID are equal even when their latest episodes differ.
        /// </summary>
        public bool Equals(TVProgramItem other)
        {
            if (other != null)
            {
                if (IsSingleEpisode == other.IsSingleEpisode)
                {
                    if (IsSingleEpisode)
                    {
                        return EpisodeBroadcastUID == other.EpisodeBroadcastUID;
                    }
                    return programBroadcastUID == other.programBroadcastUID;  
                }
            }
            return false;
        }

        public override bool Equals(object other)
        {
            return (other is  TVProgramItem) ? (this as IEquatable<TVProgramItem>).Equals(other as TVProgramItem) : false;
        }

        /// <summary>
        /// Uses the same UID that Equals compares, so equal entries get equal hashes. An empty or
        /// null UID hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            string uid = IsSingleEpisode ? EpisodeBroadcastUID : programBroadcastUID;
            return string.IsNullOrEmpty(uid) == false ? uid.GetHashCode() : 0;
        }

        /// <summary>
        /// The display data is created once, keyed by the episode UID, and the headline is set only
        /// then. Every call attaches this entry again and copies in the current path, navigation
        /// URL and playing state.
        /// </summary>
        public override SolneTor.ItemDisplayData getDisplayItem()
        {
            if (livingItemDisplayData == null)
            {
                livingItemDisplayData = new TVProgram_LivingItemDisplayData(EpisodeBroadcastUID,ResourceName, BasePath, NavigationUrl);
                livingItemDisplayData.Headline = this.ListViewFirstLine;
            }
            if (livingItemDisplayData != null)
            {
                livingItemDisplayData.setAttachedTabPlayingItem(this);
                livingItemDisplayData.Path = this.BasePath;
                livingItemDisplayData.LivingItemNavigationUrl = this.NavigationUrl;
                livingItemDisplayData.IsPlaying = IsPlaying;
            }
            return livingItemDisplayData;
        }

        public void setLivingItemDisplayData(TVProgram_LivingItemDisplayData itemDisplayData)
        {
            livingItemDisplayData = itemDisplayData;
            livingItemDisplayData.setAttachedTabPlayingItem(this);
        }

        public void setPlayItemDisplayData(TVProgram_LivingItemDisplayData playItem)
        {
            _playItem = playItem;
            _playItem.setAttachedTabPlayingItem(this);
        }



        #region methods

        private string formatEpisodeNameAndTime(ProgramEpisode episode)
        {
            // For example, episode name "News" with time "20:00" gives "News (20:00)". An empty
            // time gives just the name.
            return string.IsNullOrEmpty(episode.time) ? episode.episodeName : string.Format("{0} ({1})",episode.episodeName, episode.time);
        }

        private string formatEpisodeDateAndTime(ProgramEpisode episode)
        {
            return string.IsNullOrEmpty(episode.time) ? episode.displayDate : string.Format("{0} ({1})", episode.displayDate, episode.time);
        }

        #endregion

        #region member constants and variables
        new TVProgram_LivingItemDisplayData livingItemDisplayData = null;
        TVProgram_LivingItemDisplayData _playItem = null;
        /// <summary>
        /// Stays empty for episode entries and is set only by the first constructor for program
        /// entries.
        /// </summary>
        string programBroadcastUID = string.Empty;
        #endregion
    }
}
