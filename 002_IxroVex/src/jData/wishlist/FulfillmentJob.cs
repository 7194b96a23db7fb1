namespace jData.wishlist
{
    /// <summary>
    /// The settings a client fulfils a wishlist with.
    /// </summary>
    public class FulfillmentJob
    {
        public class PerWishedConceptTargetLimits
        {
            public string maxVersionsPerTrack;
            public string maxTracksPerArtist;
            /// <summary>"collectionCounts" when the music collection counts.</summary>
            public string limitTargetType;
            /// <summary>"tophits", "wellknown", "discography" or another value for all.</summary>
            public string strategyArtistWishes;
        }

        public class PerFulfillmentSessionLimits
        {
            /// <summary>"sizeOfFilesAdded" or "endTime".</summary>
            public string limitType;
            /// <summary>Megabytes.</summary>
            public long? sizeOfFilesAdded;
            public string time;
        }

        /// <summary>
        /// Recording from radio stations; present when the job uses that source.
        /// </summary>
        public class RecordRadio
        {
            /// <summary>
            /// Minimum bitrate per format; a format left null is not recorded.
            /// </summary>
            public class FormatToMinumumBitrate
            {
                public int? mp3;
                public int? aac;
                public int? wma;
            }
        }

        /// <summary>
        /// Loading from download portals; present when the job uses that source.
        /// </summary>
        public class DownloadPortal
        {
        }

        /// <summary>"audio" or "video".</summary>
        public string av;
        public PerWishedConceptTargetLimits perWishedConceptTargetLimits;
        public PerFulfillmentSessionLimits perFulfillmentSessionLimits;
        public RecordRadio recordRadio;
        public DownloadPortal downloadPortal;
    }
}
