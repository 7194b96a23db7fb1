using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using GlobalPlayer;

namespace SolneTor
{
    /// <summary>
    /// The bindable record of one item shown in the item display and played by the global player.
    /// </summary>
    public class ItemDisplayData : PlayableItem
    {
        public enum ePodcastType
        {
            PODCAST,
            PODCAST_EPISODE,
            PODCAST_FROM_RECORDED_EPISODE,
            EpisodeRecordedAutomatically,
            EpisodeRecordedManually,
            RecordedAlbum,
            RecordingOnly
        }

        protected bool isValidSelection = true;
        protected bool isEditInDialogEnabled;

        private Dictionary<RoutedEvent, Delegate> routedHandlers = new Dictionary<RoutedEvent, Delegate>();

        protected string genre;
        private string artist, title, album, headline, lyrics, countryCode, trackNumber, playerDisplayName;
        private int year, bitrate;
        private ImageSource primaryPicture;
        private bool isPlayable = true, isEditable, isReviewed, displayAsFile;

        public string Artist { get { return artist; } set { SetAndNotify(ref artist, value, "Artist", "PlayerDisplayName"); } }
        public string Title { get { return title; } set { SetAndNotify(ref title, value, "Title", "PlayerDisplayName"); } }
        public string Album { get { return album; } set { SetAndNotify(ref album, value, "Album"); } }
        public string Genre { get { return genre; } set { SetAndNotify(ref genre, value, "Genre"); } }
        public string Headline { get { return headline; } set { SetAndNotify(ref headline, value, "Headline", "PlayerDisplayName"); } }
        public string Lyrics { get { return lyrics; } set { SetAndNotify(ref lyrics, value, "Lyrics"); } }
        public string CountryCode { get { return countryCode; } set { SetAndNotify(ref countryCode, value, "CountryCode"); } }
        public string TrackNumber { get { return trackNumber; } set { SetAndNotify(ref trackNumber, value, "TrackNumber"); } }
        public int Year { get { return year; } set { SetAndNotify(ref year, value, "Year"); } }
        public int Bitrate { get { return bitrate; } set { SetAndNotify(ref bitrate, value, "Bitrate"); } }

        /// <summary>
        /// The name shown in the player: the one set, else "Artist - Title", else the headline.
        /// </summary>
        public virtual string PlayerDisplayName
        {
            get
            {
                if (!String.IsNullOrEmpty(playerDisplayName))
                    return playerDisplayName;
                if (!String.IsNullOrEmpty(Artist) && !String.IsNullOrEmpty(Title))
                    return Artist + " - " + Title;
                return String.IsNullOrEmpty(Title) ? Headline : Title;
            }
            set { SetAndNotify(ref playerDisplayName, value, "PlayerDisplayName"); }
        }

        public ImageSource PrimaryPicture { get { return primaryPicture; } set { SetAndNotify(ref primaryPicture, value, "PrimaryPicture"); } }

        public bool IsPlayable { get { return isPlayable; } set { SetAndNotify(ref isPlayable, value, "IsPlayable", "CanStartPlay"); } }
        public bool IsEditable { get { return isEditable; } set { SetAndNotify(ref isEditable, value, "IsEditable"); } }
        public bool IsReviewed { get { return isReviewed; } set { SetAndNotify(ref isReviewed, value, "IsReviewed"); } }
        public bool IsEditInDialogEnabled { get { return isEditInDialogEnabled; } set { SetAndNotify(ref isEditInDialogEnabled, value, "IsEditInDialogEnabled"); } }
        public bool DisplayAsFile { get { return displayAsFile; } set { SetAndNotify(ref displayAsFile, value, "DisplayAsFile"); } }

        /// <summary>
        /// Who carries out the item's actions; each tab's items take their tab's executor.
        /// </summary>
        public object ActionsExecutor { get; set; }

        /// <summary>
        /// The organizer's executor (its tab logic), set by the organizer component.
        /// </summary>
        public static object MOP_ItemDisplayActionsExecutor { get; set; }

        /// <summary>
        /// Play is offered for a valid, playable item that is not playing yet.
        /// </summary>
        public override bool CanStartPlay
        {
            get { return isValidSelection && IsPlayable && !IsPlaying; }
        }

        public override bool IsPlaying
        {
            get { return base.IsPlaying; }
            set
            {
                if (base.IsPlaying != value)
                {
                    base.IsPlaying = value;
                    Notify("CanStartPlay");
                }
            }
        }

        /// <summary>
        /// The item the player plays for this display data; none when it cannot be played.
        /// </summary>
        public PlayableItem getPlayableItem()
        {
            return (isValidSelection && IsPlayable) ? this : null;
        }

        /// <summary>
        /// The TV default player changed: the play command is re-read.
        /// </summary>
        public void onTVProgramDefaultPlayerChanged()
        {
            Notify("CanStartPlay");
        }

        /// <summary>
        /// Makes bound views read every property again.
        /// </summary>
        public virtual void RedrawItem()
        {
            Notify(String.Empty);
        }

        public void AddEventHandler(RoutedEvent routedEvent, RoutedEventHandler handler)
        {
            Delegate existing;
            routedHandlers.TryGetValue(routedEvent, out existing);
            routedHandlers[routedEvent] = Delegate.Combine(existing, handler);
        }

        public void RemoveEventHandler(RoutedEvent routedEvent, RoutedEventHandler handler)
        {
            Delegate existing;
            if (routedHandlers.TryGetValue(routedEvent, out existing))
            {
                routedHandlers[routedEvent] = Delegate.Remove(existing, handler);
            }
        }

        /// <summary>
        /// Calls the handlers added for the event, with this item as sender and source.
        /// </summary>
        public void RaiseEvent(RoutedEventArgs e)
        {
            Delegate handlers;
            if (routedHandlers.TryGetValue(e.RoutedEvent, out handlers) && handlers != null)
            {
                e.Source = this;
                ((RoutedEventHandler)handlers)(this, e);
            }
        }
    }
}
