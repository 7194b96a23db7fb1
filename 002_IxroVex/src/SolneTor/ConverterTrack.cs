/*
 * Display item for a file queued for conversion. It carries the file path and flags for video,
 * copy protection, audio-book status and suitability for perfect audio.
 */
using System;

namespace SolneTor
{
    public class ConverterTrack : ItemDisplayData, Converter.IConverterTrack
    {
        private string filePath;
        public string FilePath
        {
            get { return filePath; }
            set
            {
                filePath = value;
                // Headline and player name both become the file name alone, so "C:\Music\song.mp3"
                // shows as "song.mp3".
                this.Headline = this.PlayerDisplayName = System.IO.Path.GetFileName(value);
            }
        }

        public bool HasVideo
        {
            // Reads and writes the inherited hasVideoContent field.
            get { return hasVideoContent; }
            set
            {
                hasVideoContent = value;
            }
        }

        private bool isProtected;
        public bool IsProtected
        {
            get { return isProtected; }
            set
            {
                isProtected = value;
                // Setting true makes the track unplayable; setting false later does not restore
                // IsPlayable.
                if (value == true)
                    this.IsPlayable = false;
            }
        }

        private bool isAudioBook;
        public bool IsAudioBook
        {
            get { return isAudioBook; }
            set
            {
                isAudioBook = value;
                // As with IsProtected, true clears IsPlayable and false leaves it as it is.
                if (value == true)
                    this.IsPlayable = false;
            }
        }

        public bool IsFittedForPerfectAudio { get; set; }

        public ConverterTrack()
        {
            // Going through the setter means an empty path also sets an empty Headline and
            // PlayerDisplayName.
            FilePath = string.Empty;
            HasVideo = false;
            IsProtected = false;
            IsAudioBook = false;
            IsFittedForPerfectAudio = false;
        }

        public ConverterTrack(string filePath, bool hasVideo, bool isProtected, bool isAudioBook, bool isFittedForPerfectAudio)
        {
            FilePath = filePath;
            HasVideo = hasVideo;
            IsProtected = isProtected;
            IsAudioBook = isAudioBook;
            IsFittedForPerfectAudio = isFittedForPerfectAudio;
        }
    }
}
