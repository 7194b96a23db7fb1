using System;
using System.Collections.Generic;
using AutoRip;

namespace IxroVex.AutoRipContext
{
    /// <summary>
    /// One stream of a station, as the server describes it.
    /// </summary>
    public class RTStreamItem
    {
        /// <summary>
        /// Where the stream, or another stream of its station (sibling), is a favorite: on the
        /// active list or on another one.
        /// </summary>
        public enum FavoriteType
        {
            none,
            favored,
            favoredElsewhere,
            siblingFavored,
            siblingFavoredElsewhere
        }

        public string StreamUID { get; set; }
        public string StationUID { get; set; }
        public int StreamID { get; set; }
        public string StreamName { get; set; }
        public string WebSite { get; set; }
        /// <summary>kbit/s</summary>
        public int Bitrate { get; set; }
        public eStreamType StreamType { get; set; }
        /// <summary>True when the stream carries track tags.</summary>
        public bool MetaTags { get; set; }
        public bool IsFavorite { get; set; }
        public bool IsBlackedListed { get; set; }
        public int FavStatStreamActiveList { get; set; }
        public int FavStatStreamOtherList { get; set; }
        public int FavStatSiblingActiveList { get; set; }
        public int FavStatSiblingOtherList { get; set; }
        public List<string> GenreNames { get; set; }
        public ExtendedStreamData extendedStreamData;

        /// <summary>
        /// Derived from the favorite counters; the stream's own lists come first.
        /// </summary>
        public FavoriteType FavType
        {
            get
            {
                if (FavStatStreamActiveList > 0) return FavoriteType.favored;
                if (FavStatStreamOtherList > 0) return FavoriteType.favoredElsewhere;
                if (FavStatSiblingActiveList > 0) return FavoriteType.siblingFavored;
                if (FavStatSiblingOtherList > 0) return FavoriteType.siblingFavoredElsewhere;
                return FavoriteType.none;
            }
        }

        public void initFromStream(jData.broadcast.radio.Stream stream)
        {
            StreamUID = stream.streamUID;
            StationUID = stream.stationUID;
            StreamID = stream.streamID;
            StreamName = stream.name;
            WebSite = stream.web;
            Bitrate = stream.bitrate;
            eStreamType type;
            StreamType = Enum.TryParse(stream.streamType, out type) ? type : eStreamType.unknown;
            GenreNames = stream.genres;
        }

        /// <summary>
        /// A stream the server asks to record (wish hunting): only its UID and recording data are known.
        /// </summary>
        public void initFromExtendedStreamBase(jData.broadcaststream.radio.ExtendedStreambase streamData)
        {
            StreamUID = streamData.streamUID;
            StationUID = streamData.streamUID;
            extendedStreamData = new AutoRipServerListParser().ParseExtendedStreamBase(streamData);
        }

        public bool IsInvalidServerItem()
        {
            return string.IsNullOrEmpty(StreamUID);
        }

        public override string ToString()
        {
            return string.Format("StreamUID:{0} StationUID:{1} Name:{2} Bitrate:{3} Type:{4}", StreamUID, StationUID, StreamName, Bitrate, StreamType);
        }
    }
}
