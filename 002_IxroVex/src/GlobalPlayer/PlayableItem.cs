using ManagedInterfaces;
using SolneTor;

namespace GlobalPlayer
{
    /// <summary>
    /// Something the global player can play. Its IsPlaying drives the player buttons and the
    /// playing markers of the lists.
    /// </summary>
    public class PlayableItem : BindableObject
    {
        /// <summary>
        /// Stands for "nothing playing", so the player never holds a null item.
        /// </summary>
        public static readonly PlayableItem DummyItem = new PlayableItem();

        protected string id4Logging;
        protected bool hasVideoContent;
        /// <summary>
        /// File path or URL the player reads.
        /// </summary>
        protected string sourceURL;

        private bool isPlaying;
        public virtual bool IsPlaying
        {
            get { return isPlaying; }
            set { SetAndNotify(ref isPlaying, value, "IsPlaying", "CanStartPlay"); }
        }

        /// <summary>
        /// Play is offered while the item is not playing.
        /// </summary>
        public virtual bool CanStartPlay
        {
            get { return !IsPlaying; }
        }

        public bool IsVideo
        {
            get { return hasVideoContent; }
            set { SetAndNotify(ref hasVideoContent, value, "IsVideo"); }
        }

        /// <summary>
        /// Set once playback of this item failed; it stays set.
        /// </summary>
        private bool playbackErrorOccured;
        public bool PlaybackErrorOccured
        {
            get { return playbackErrorOccured; }
            set { SetAndNotify(ref playbackErrorOccured, value, "PlaybackErrorOccured"); }
        }

        public string SourceURL
        {
            get { return sourceURL; }
            set { sourceURL = value; }
        }

        public string Id4Logging
        {
            get { return id4Logging ?? GetType().Name; }
        }

        /// <summary>
        /// The display data shown for this item; an item that is its own display data returns itself.
        /// </summary>
        public virtual ItemDisplayData getDisplayItem()
        {
            return this as ItemDisplayData;
        }
    }
}
