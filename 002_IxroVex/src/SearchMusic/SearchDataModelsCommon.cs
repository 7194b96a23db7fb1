/*
 * Holds the data passed around during a search. SearchCompletedData collects grouped results,
 * track results and one artist cover URL. LastSearchResult pairs a result type with the proposal
 * that produced it. A static table lists the result types each search tab accepts.
 */
using System.Collections.Generic;
using System.Windows;
using ManagedInterfaces;
using BelsaTra.ArtistBrowser;

namespace SearchMusic
{
    internal sealed class SearchCompletedData
    {
        internal List<SearchMusicGroupBase> tempListViewResults = new List<SearchMusicGroupBase>();
        internal jData.media.TrackSearchResults trackSearchResults = null;

        internal string artistCoverUrl = null;

        /// <summary>
        /// Keeps the first non-empty cover. While artistCoverUrl is null or empty, each Artist
        /// group passed in overwrites it, so an artist without a cover does not block a later one.
        /// Groups that are not Artist never change it.
        /// </summary>
        internal void TryToSetArtistCoverFromGroup(jData.ListItem grp)
        {
            if (string.IsNullOrEmpty(artistCoverUrl) && grp is jData.media.Artist)
            {
                artistCoverUrl = (grp as jData.media.Artist).coverUrl;
            }
        }
    }

	public class LastSearchResult
	{
		public LastSearchResult()
		{
		}

		public LastSearchResult(eResultType typ, SearchProposalItem spi)
		{
			this.proposalItem = spi;
			this.resultType = typ;
		}

		public SearchProposalItem proposalItem;
		public eResultType resultType;

		/// <summary>
		/// Each value is a bitwise OR of the result types a tab can show. For example, Charts
		/// accepts artists and both kinds of track results but not compilations.
		/// </summary>
		public static Dictionary<SearchTabType, eResultType> TabsCompabilityList = new Dictionary<SearchTabType, eResultType>() 
		{
			{ SearchTabType.Search, eResultType.artist | eResultType.track_of_one_artist | eResultType.track_of_many_artists | eResultType.compilation },
			{ SearchTabType.TopArtists, eResultType.artist },
			{ SearchTabType.OwnArtists, eResultType.artist },
			{ SearchTabType.Charts, eResultType.artist | eResultType.track_of_one_artist | eResultType.track_of_many_artists }
		};
	}
}
