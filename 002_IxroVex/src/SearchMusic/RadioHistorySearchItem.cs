/*
 * Maps one radio track-history entry into a music search item, copying artist, title, both ids,
 * track number and duration from the entry's track.
 */
using IxroVex;
using SolneTor;
using jData;
using ManagedConfig;
using System;

namespace SearchMusic
{
    public class RadioHistorySearchItem : SearchMusicItemBase
    {
        //-----------------------------------------------------------------------------------------------
        public RadioHistorySearchItem(jData.broadcast.radio.TrackHistoryListItem itm, int trackNumber = -1)
            : base(itm)
        {
            Artist = itm.track.artist;
            Title = itm.track.title;

            trackUId = itm.track.trackUID;
            artistUId = itm.track.artistUID;

            TrackNumber = itm.track.trackNr;
            // The track's own number wins; the parameter is used only when that number is null or
            // empty and the parameter is 0 or more, e.g. an empty trackNr with trackNumber 3 gives
            // "3", while the default -1 leaves it empty.
            if (string.IsNullOrEmpty(TrackNumber) && trackNumber >= 0)
            {
                TrackNumber = string.Format("{0}", trackNumber);
            }

            // The duration is read as whole seconds, e.g. 215 becomes 3 minutes 35 seconds.
            Duartion = TimeSpan.FromSeconds(itm.track.duration);
        }

        //-----------------------------------------------------------------------------------------------
        public TimeSpan Duartion
        {
            set;
            get;
        }

        public string trackUId;
        public string artistUId;

    }
}
