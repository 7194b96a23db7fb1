/*
 * Holds bindable data for wishlist fulfillment. One class holds the job options with their
 * defaults: all sources enabled, 3 versions per track and 50 tracks per artist. The other turns a
 * server fulfillment state into fixed per-wish file counts for display. The counts are set only in
 * the constructor; the parameterless constructor leaves them all at zero.
 */
using jData.wishlist;
using ManagedInterfaces;

namespace IxroVex
{
	public class WishlistFulfillmentJobParameters : BindableObject
	{
		private bool audioOrVideoFiles = true;
		public bool AudioOrVideoFiles
		{
			get { return audioOrVideoFiles; }
			set { SetAndNotify(ref audioOrVideoFiles, value); }
		}

		private bool useRadioSource = true;
		public bool UseRadioSource
		{
			get { return useRadioSource; }
			set { SetAndNotify(ref useRadioSource, value); }
		}

		private bool useSearchMusicSource = true;
		public bool UseSearchMusicSource
		{
			get { return useSearchMusicSource; }
			set { SetAndNotify(ref useSearchMusicSource, value); }
		}

		/// <summary>
		/// The limits are held as strings, so any parsing into numbers is left to whoever reads
		/// them.
		/// </summary>
		private string maxVersionsPerTrack = "3";
		public string MaxVersionsPerTrack
		{
			get { return maxVersionsPerTrack; }
			set { SetAndNotify(ref maxVersionsPerTrack, value); }
		}

		private bool countingMusicCollection = true;
		public bool CountingMusicCollection
		{
			get { return countingMusicCollection; }
			set { SetAndNotify(ref countingMusicCollection, value); }
		}

		private ArtistWishesSelectionType artistWishesSelection;
		public ArtistWishesSelectionType ArtistWishesSelection
		{
			get { return artistWishesSelection; }
			set { SetAndNotify(ref artistWishesSelection, value); }
		}

		private string maxTracksPerArtist = "50";
		public string MaxTracksPerArtist
		{
			get { return maxTracksPerArtist; }
			set { SetAndNotify(ref maxTracksPerArtist, value); }
		}
	}

	public class FulfillmentFilesInfo : BindableObject
	{
		public int FulfilledAndLocalFilesCount { get; private set; }
		public int LocallyAvailableCount { get; private set; }
		public int FulfilledInJobCount { get; private set; }
		public int CurrentlyRecordingInJobCount { get; private set; }
		public int WontLoadBecauseExhaustedCount { get; private set; }
		public int FilesToBeFulfilledInJobPlusLocallyAvailableCount { get; private set; }

		public FulfillmentFilesInfo()
		{
		}

		/// <summary>
		/// The combined totals add locally available files to the job counts, e.g. 5 fulfilled in
		/// the job and 2 local give 7.
		/// </summary>
		public FulfillmentFilesInfo(FulfillmentState fst)
		{
			FulfilledAndLocalFilesCount = fst.numFulfilledInJob + fst.numFulfilledBecauseLocallyAvailable;
			LocallyAvailableCount = fst.numFulfilledBecauseLocallyAvailable;
			FulfilledInJobCount = fst.numFulfilledInJob;
			CurrentlyRecordingInJobCount = fst.numCurrentlyRecordingInJob;
			WontLoadBecauseExhaustedCount = fst.numNotFulfilledBecauseExhausted;

			int numToBeFulfilledInJobPlusLocallyAvailableCount;
			// The pending count comes as a string. When it parses, local files are added, e.g. "7"
			// with 2 local gives 9. When it does not parse, -1 is stored to mark an unknown value.
			if (int.TryParse(fst.numToBefulfilledInJob, out numToBeFulfilledInJobPlusLocallyAvailableCount))
				FilesToBeFulfilledInJobPlusLocallyAvailableCount = numToBeFulfilledInJobPlusLocallyAvailableCount + fst.numFulfilledBecauseLocallyAvailable;
			else
				FilesToBeFulfilledInJobPlusLocallyAvailableCount = -1;
		}
	}
}
