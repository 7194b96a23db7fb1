/*
 * Extends the item view model with an edit-mode flag, display text backed by Headline, and two
 * track-info slots, raising change notifications by property name. Every setter compares with the
 * stored value first, so assigning the same value raises nothing. RedrawItem makes bound views
 * re-read Type and ItemText without any value changing.
 */
using System;

namespace MOP
{
    public class MiniPlayerBaseItem : UVItemViewModel
    {
        protected bool isEditItemMode;

        // met 2 list view
        protected MpTrackInfo trackInfoFirstList;
        protected MpTrackInfo trackInfoSecondList;

        /// <summary>
        /// MiniPlayerItem overrides this and calls it first, then adds its own notifications.
        /// </summary>
        public virtual void RedrawItem()
        {
            Notify("Type");

            Notify("ItemText");
        }

        /// <summary>
        /// The base version yields an empty string.
        /// </summary>
        public virtual string ItemTypeToolTip
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Stores into Headline from the base class and raises ItemText here, whatever Headline's
        /// own setter may raise.
        /// </summary>
        public virtual string ItemText
        {
            get { return Headline; }

            set
            {
                if (Headline != value)
                {
                    Headline = value;
                    Notify("ItemText");
                }
            }
        }

        public virtual bool IsEditItemMode
        {
            get { return isEditItemMode; }

            set
            {
                if (isEditItemMode != value)
                {
                    isEditItemMode = value;

                    Notify("IsEditItemMode");
                }
            }
        }

        /// <summary>
        /// The != check skips the notification when the same object is assigned again.
        /// </summary>
        public virtual MpTrackInfo TrackInfoFirstList
        {
            get { return trackInfoFirstList; }

            set
            {
                if (trackInfoFirstList != value)
                {
                    trackInfoFirstList = value;

                    Notify("TrackInfoFirstList");
                }
            }
        }

        public virtual MpTrackInfo TrackInfoSecondList
        {
            get { return trackInfoSecondList; }

            set
            {
                if (trackInfoSecondList != value)
                {
                    trackInfoSecondList = value;

                    Notify("TrackInfoSecondList");
                }
            }
        }
    }
}
