/*
 * Display item for one title of a mounted DVD to be ripped, identified by drive letter, volume
 * name and a zero-based title index.
 */
using System.Linq;

namespace SolneTor
{
    // Combines the relevant information to describe an item to be ripped from a mounted DVD   
    public class DvdRipperDisplayItem : ItemDisplayData
    {
        public string DriveLetter { get; set; }
        public string VolumeName { get; set; }



        private int selectedDvdTitle = -1;
        public int SelectedDvdTitle
        {
            get { return selectedDvdTitle; }
            set 
            { 
                // Only a change updates the captions, which show the index one-based, so index 0
                // becomes "Title 1". The initial -1 leaves Headline unset until a title is chosen.
                if(selectedDvdTitle != value) 
                {
                    selectedDvdTitle = value;
                    this.Headline = this.PlayerDisplayName = string.Format("Title {0}", selectedDvdTitle + 1);                    
                }
            }
        }

        public int Chapter
        {
            // Chapter always reads -1, and SubtitleLanguage below always reads an empty string.
            get { return -1; }           
        }

        public string AudioLanguage { get; set; }

        public string SubtitleLanguage 
        {
            get { return string.Empty; }
        }

        public DvdRipperDisplayItem()
        {
            hasVideoContent = true;
            IsPlayable = false;
        }
    }
}
