/*
 * Extends the base mini player item so a redraw also refreshes quality and duration. It adds an
 * "Artist - Title" display name and a two-line flag with change notification.
 */
using System;

namespace MOP
{
    public class MiniPlayerItem : MiniPlayerBaseItem
    {
        protected bool isTwoLines; // met 2 list view

        /// <summary>
        /// Redraws in order: the base Type and ItemText notifications, then the quality refresh,
        /// then SongDuration.
        /// </summary>
        public override void RedrawItem()
        {
            base.RedrawItem();

            UpdateQualityIcon();

            Notify("SongDuration");
        }

        public void UpdateQualityIcon()
        {
            Notify("Quality");

            // IsReviewed is recomputed from Quality on each call, so it tracks the current
            // quality.
            IsReviewed = Quality == QualityTypes.Reviewed;
        }

        /// <summary>
        /// Falls back to ItemText only when both Artist and Title are null or empty. With Artist
        /// null and Title "Song", the result is " - Song". The setter ignores assignments.
        /// </summary>
        public override string PlayerDisplayName
        {
            get
            {
                if (String.IsNullOrEmpty(Artist) && String.IsNullOrEmpty(Title))
                    return ItemText;

                return Artist + " - " + Title; 
            }

            set { }
        }

        public virtual bool IsTwoLines
        {
            get { return isTwoLines; }

            set
            {
                if (isTwoLines != value)
                {
                    isTwoLines = value;

                    Notify("IsTwoLines");
                }
            }
        }
    }
}
