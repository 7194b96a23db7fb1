/*
 * Wraps a radio station as a search proposal of the RadioStation kind. It can be built from a
 * stream list item or from a stream item, and the station name serves as its display text and
 * compilation name. The stored logo path is returned as the proposal image.
 */
using RadioServiceSearchMediator = jData.broadcast.service.radio.RadioServiceSearchMediator;
using StreamListItem = jData.broadcast.radio.StreamListItem;

namespace BelsaTra.ArtistBrowser
{
	public class RadioStationProposal : SearchProposalItem
	{
		#region Constructors

        /// <summary>
        /// Station and stream identifiers, name and logo all come from the list item's nested
        /// stream object.
        /// </summary>
        public RadioStationProposal(StreamListItem stItm)
            : base(ProposalType.RadioStation)
		{
			StationUId = stItm.stream.stationUID;
			StationName = stItm.stream.name;
			SearchProposal_DisplayText = StationName;

			StationLogoPath = stItm.stream.logo;
            StreamUId = stItm.stream.streamUID;
            CompilationName = StationName;
		}

        /// <summary>
        /// This path never sets StationLogoPath, so ImgUrl stays null for proposals built here, and
        /// the stream name fills the station name.
        /// </summary>
        public RadioStationProposal(global::IxroVex.AutoRipContext.RTStreamItem streamItem)
            : base(ProposalType.RadioStation)
        {
            StationUId = streamItem.StationUID;
            StreamUId = streamItem.StreamUID;
            StationName = streamItem.StreamName;
            SearchProposal_DisplayText = streamItem.StreamName;
            CompilationName = streamItem.StreamName;
        }
		#endregion Constructors

        public string StreamUId { get; set; }

		public string StationUId { get; set; }

		public string StationName { get; set; }

		public string StationLogoPath { get; set; }

        /// <summary>
        /// Returns the stored logo path as is, with no fallback.
        /// </summary>
        public override string ImgUrl
        {
            get { return StationLogoPath; }
        }

        /// <summary>
        /// A station cannot be put on the wishlist.
        /// </summary>
        protected override Wishlist.BaseWish createWishItem()
        {
            return null;
        }
    }
}
