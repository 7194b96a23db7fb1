using System.Linq;
using jData.media;
using System.Windows.Media.Imaging;
using IxroVex;
using BelsaTra.ArtistBrowser;

namespace SearchMusic
{
    #region SearchData_for_RadioStation
    /// <summary>
    /// Wraps a radio station proposal as a special album item so it can sit in the album list; the
    /// image and display format are static and shared by every instance, so both must be set before
    /// the first instance is built.
    /// </summary>
    public class SearchData_for_RadioStation : SearchAlbumData
    {      
		/// <summary>
        /// This formatting is supposed to be supplied from outside.
        /// It can consist of a "%1" placeholder which will be replaced with the artist's search 
        /// display name when the FormatDisplayText property is set.
        /// </summary>
        public static string FormatDisplayText { get; set; }

        /// <summary>
        /// This bitmapImage is supposed to be supplied from outside.
        /// </summary>
        public new static BitmapImage LocalImage { get; set; }

        /// <summary>
        /// Public constructor
        /// </summary>
        public SearchData_for_RadioStation(RadioStationProposal rsp) : base(SearchData_for_RadioStation.LocalImage)
        {
            IsSpecialItem_RadiostationHistory = true;

            CompilationData = new Compilation();
            CompilationData.compilationUID = rsp.StationUId;
            // string.Format uses "{0}", not "%1", so the station name appears only if
            // FormatDisplayText contains "{0}"; a null format throws here.
            CompilationData.compilation = string.Format(SearchData_for_RadioStation.FormatDisplayText, rsp.StationName);
            Album = CompilationData.compilation;

            // Station entries cannot be added to the wish list.
            IsWishable = false;
        }
    }
    #endregion SearchData_for_RadioStation
}
