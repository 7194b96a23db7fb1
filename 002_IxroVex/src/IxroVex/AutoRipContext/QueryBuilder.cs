/*
 * Builds the query-string parameter sets that the station, search, wish-hunting, suggestion and
 * shows-and-podcasts requests send to the server. Each public builder starts from an empty
 * collection from HttpUtility.ParseQueryString and fills it from the restrictions, left-side and
 * ripping-limit models given to the constructor. It then merges in smaller collections from
 * GetLeftSideRestrictionParams, GetCommonParams and GetResourceAndTilesParams. Country,
 * coordinates and sort type are static, so every instance shares them, and they must be set before
 * any builder runs. The static wish-hunting builder uses a settings-free private instance, relying
 * on the null checks in the left-side and tiles helpers.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using System.Linq;

namespace IxroVex.AutoRipContext
{
    public class QueryBuilder
    {
        /// <summary>
        /// Composite format template with one placeholder, so formatting it with a value yields
        /// that value's text unchanged.
        /// </summary>
        public static String GENRE_LOGO_URL = "{0}";

        /// <summary>
        /// Settings read by the instance builders. The private constructor leaves all four fields
        /// null, so only the null-tolerant helpers may run on such an instance.
        /// </summary>
        protected RadioStationsRestrictionsDataModel _restrictions;
        protected LeftSideRestrictions _leftSideRestrictions;
        protected RippingLimitationDataModel _rippingLimitDataModel;
        /// <summary>
        /// Optional. When null, GetResourceAndTilesParams adds no tiles mode.
        /// </summary>
        private BroadcastViewsTilesInfo _tilesInfo;

        public QueryBuilder(RadioStationsRestrictionsDataModel rst, LeftSideRestrictions lftSide, RippingLimitationDataModel rippingLimitDataModel, BroadcastViewsTilesInfo tilesInfo = null)
        {
            _restrictions = rst;
            _leftSideRestrictions = lftSide;
            _tilesInfo = tilesInfo;
            _rippingLimitDataModel = rippingLimitDataModel;
        }

        /// <summary>
        /// Used by GetWishHuntingFilterParams. With every field null, left-side parameters fall
        /// back to mode none and no tiles mode is added.
        /// </summary>
        private QueryBuilder()
        {

        }

        /// <summary>
        /// Process-wide values shared by all instances. An unset string is formatted by
        /// string.Format as an empty parameter value.
        /// </summary>
        public static string Latitude { get; set; }
        public static string Longitude { get; set; }
        public static eStationsSortType SortType { get; set; }
        public static string CountryCode { get; set; }

        /// <summary>
        /// Parameter names sent to the server; the builders below add values under these keys.
        /// </summary>
        private static string keyStreamGrouping = "stream_grouping";
        private static string keyMinMP3Bitrate = "mp3_minq";
        private static string keyMinAACBitrate = "aac_minq";
        private static string keyMinWMABitrate = "wma_minq";
        private static string keyStreamFormat = "stream_format";
        private static string keyPerfectCut = "perfect_cuts";
        private static string keyOrderBy = "orderby";
        private static string keyOrderDirection = "orderdirection";
        private static string keyLatitude = "latitude";
        private static string keyLongitude = "longitude";
        private static string keyCountry = "country";
        private static string keyRecordabilityMin = "recordability_min";
        private static string keyRippingStationsCount = "ripping_stations_count";
        private static string keySearchQuery = "query";
        private static string keyLeftSideRestrictionType = "leftSideMode";
        private static string keyLeftSideRestrictionValue = "leftSideItems";
        private static string keyLeftSideOwnItems = "leftSideOwnItems";
        private static string keyBlackListed = "showBlacklistedStations";
        private static string keyMassRippingGenreFilter = "filters.massrippingTrackFilter_active";
        private static string keyResource = "resource";
        private static string keyOriginalResource = "originResource";
        private static string keyIncludeSublists = "includeSublists";

        private string getLeftSideRestrictionType()
        {
            return _leftSideRestrictions.LeftSideRestrictionType.ToString();
        }

        private string getLeftSideRestrictionValues()
        {
            // Joins the selected left-side items with commas, e.g. items 3 and 7 give "3,7". An
            // empty list gives an empty string, which the caller then leaves out.
            return string.Join(",", _leftSideRestrictions.LeftSideRestrictionValues.Select(i => i.ToString()).ToArray());
        }

        private string getLeftSideOwnItemsValues()
        {
            return string.Join(",", _leftSideRestrictions.LeftSideOwnItemsValue.ToArray());
        }

        /// <summary>
        /// Picks the browsing or the mass-ripping format switches. Each enabled format appends
        /// ",name". For example, mp3 and aac enabled without wma gives ",mp3,aac", which is trimmed
        /// to "mp3,aac". All three enabled replaces the list with "all".
        /// </summary>
        private string getStreamsTypeValue(bool massRipping)
        {
            //mp3, all, aac, wma/her
            string sType = string.Empty;
            if (!massRipping)
            {
                if (_restrictions.EnableMP3Browsing)
                    sType += ",mp3";
                if (_restrictions.EnableWMABrowsing)
                    sType += ",wma";
                if (_restrictions.EnableAACBrowsing)
                    sType += ",aac";
                if (_restrictions.EnableMP3Browsing == true && _restrictions.EnableWMABrowsing == true && _restrictions.EnableAACBrowsing == true)
                    sType = "all";
            }
            else
            {
                if (_restrictions.EnableMP3MassRipping)
                    sType += ",mp3";
                if (_restrictions.EnableWMAMassRipping)
                    sType += ",wma";
                if (_restrictions.EnableAACMassRipping)
                    sType += ",aac";
                if (_restrictions.EnableMP3MassRipping == true && _restrictions.EnableWMAMassRipping == true && _restrictions.EnableAACMassRipping == true)
                    sType = "all";
            }
            // When no format is enabled, the value falls back to mp3 instead of staying empty.
            if (string.IsNullOrEmpty(sType))
                sType = "mp3";
            // Strips the leading comma left by the appends.
            sType = sType.Trim(new char[] { ',' });
            return sType;
        }

        protected string SortTypeStringValue
        {
            get
            {
                // Maps the shared SortType to the server's order key; any value not listed falls
                // back to "rank".
                switch (SortType)
                {
                    case eStationsSortType.Ranking:
                        return "rank";
                    case eStationsSortType.Alphabet:
                        return "alpha";
                    case eStationsSortType.CutQuality:
                        return "cut_quality";
                    case eStationsSortType.Bitrate:
                        return "bitrate";
                    case eStationsSortType.None:
                        return "none";
                    default:
                        return "rank";
                }
            }
        }

        protected string OrderDirectionStringValue
        {
            get
            {
                // Alphabetical order sorts ascending; every other sort type, including None, sorts
                // descending.
                if (eStationsSortType.Alphabet == SortType)
                    return "asc";
                else
                    return "desc";
            }
        }

        public NameValueCollection GetSearchParam(String searchText)
        {
            NameValueCollection retVal = HttpUtility.ParseQueryString(string.Empty);
            // The search text is URL-encoded before it is stored in the collection.
            retVal.Add(keySearchQuery, HttpUtility.UrlEncode(searchText));
            return retVal;
        }

        public NameValueCollection GetResourceAndTilesParams(string resourceName = "radio")
        {
            NameValueCollection retVal = HttpUtility.ParseQueryString(string.Empty);
            // A null or empty resource name leaves the resource key out entirely.
            if(!string.IsNullOrEmpty(resourceName))
                retVal.Add(keyResource, resourceName);
            if (_tilesInfo != null)
            {
                // The tiles count is chosen by left-side visibility: RowTilesCount_WithoutLeftSide
                // when the left side is visible, RowTilesCount_IncludingLeftSide when it is
                // hidden.
                TormeraServerAPI.TormeraServerBaseAPI.addTilesModeToParams(retVal,
                        _leftSideRestrictions.IsLeftSideVisible() ? _tilesInfo.RowTilesCount_WithoutLeftSide : _tilesInfo.RowTilesCount_IncludingLeftSide);
            }
            return retVal;
        }

        /// <summary>
        /// Builds wish-song filters from the wish-hunting settings alone. It ignores the browsing
        /// restrictions, uses no left-side restriction because the helper instance has no settings,
        /// and fixes the resource to radio.
        /// </summary>
        public static NameValueCollection GetWishHuntingFilterParams(WishesStationsQualityInfos _wishListSettings)
        {
            NameValueCollection retVal = HttpUtility.ParseQueryString(string.Empty);

            retVal.Add(keyPerfectCut, (_wishListSettings.WishHuntPerfectCutOnly ? "1" : "0"));

            //WebRequest for Wish hunting
            //wishsongs?mp3_minq=96&aac_minq=60
            if (_wishListSettings.EnableMP3WishHunting && _wishListSettings.MinMP3Bitrate != -1)
                retVal.Add(keyMinMP3Bitrate, string.Format("{0}", _wishListSettings.MinMP3Bitrate));
            // A minimum bitrate is sent only for an enabled format whose bitrate is not -1;
            // otherwise that key is omitted.
            if (_wishListSettings.EnableAACWishHunting && _wishListSettings.MinAACBitrate != -1)
                retVal.Add(keyMinAACBitrate, string.Format("{0}", _wishListSettings.MinAACBitrate));

            // With aac on, the value is "mp3,aac" or "aac" depending on mp3. With aac off it is
            // "mp3", even when mp3 hunting is off too.
            String streamFormats = _wishListSettings.EnableAACWishHunting ? (_wishListSettings.EnableMP3WishHunting ? "mp3,aac" : "aac") : "mp3";
            retVal.Add(keyStreamFormat, streamFormats);
            //do not remove! otherwise will not work
            retVal.Add(keyStreamGrouping, "0");

            QueryBuilder qb = new QueryBuilder();
            // Both flags are true, but with null left-side settings this adds only
            // leftSideMode=none.
            retVal.Add(qb.GetLeftSideRestrictionParams(true, true));

            retVal.Add(qb.GetCommonParams("radio"));
            return retVal;
        }

        public NameValueCollection GetFilterParamsForFrequentlyPlayingArtists()
        {
            NameValueCollection retVal = HttpUtility.ParseQueryString(string.Empty);
            retVal.Add(keyResource, "artist");
            return retVal;
        }

        /// <summary>
        /// Uses the browsing restrictions together with the shared sort order and stream grouping,
        /// tagged with the resource name "showsAndPodcats".
        /// </summary>
        public NameValueCollection GetFilterParamsForShowsAndPodcasts()
        {
            //Param for Shows & Podcasts
            NameValueCollection retVal = HttpUtility.ParseQueryString(string.Empty);

            retVal.Add(keyMinMP3Bitrate, string.Format("{0}", _restrictions.MinMP3BrowsingBitrate));
            retVal.Add(keyMinAACBitrate, string.Format("{0}", _restrictions.MinAACBrowsingBitrate));
            retVal.Add(keyMinWMABitrate, string.Format("{0}", _restrictions.MinWMABrowsingBitrate));
            retVal.Add(keyPerfectCut, string.Format("{0}", _restrictions.PerfectCut_Browsing ? 1 : 0));
            retVal.Add(keyRecordabilityMin, string.Format("{0}", _restrictions.SongDetectionRate_Browsing));

            retVal.Add(keyBlackListed, string.Format("{0}", _restrictions.ShowBlackStations ? 1 : 0));
            retVal.Add(keyCountry, string.Format("{0}", CountryCode));

            retVal.Add(keyStreamFormat, string.Format("{0}", getStreamsTypeValue(false)));
            retVal.Add(keyOrderBy, string.Format("{0}", SortTypeStringValue));
            retVal.Add(keyOrderDirection, string.Format("{0}", OrderDirectionStringValue));
            retVal.Add(keyStreamGrouping, string.Format("{0}", (int)_restrictions.MultiStreamsFilterDisplay));
            retVal.Add(keyRecordabilityMin, string.Format("{0}", _restrictions.SongDetectionRate_Browsing));

            retVal.Add(GetResourceAndTilesParams("showsAndPodcats"));
            return retVal;
        }

        /// <summary>
        /// Same browsing quality filters as shows and podcasts, but without sort order or stream
        /// grouping, tagged with resource "suggestion".
        /// </summary>
        public NameValueCollection GetFilterParamsForSuggestionStations()
        {
            NameValueCollection retVal = HttpUtility.ParseQueryString(string.Empty);

            retVal.Add(keyMinMP3Bitrate, string.Format("{0}", _restrictions.MinMP3BrowsingBitrate));
            retVal.Add(keyMinAACBitrate, string.Format("{0}", _restrictions.MinAACBrowsingBitrate));
            retVal.Add(keyMinWMABitrate, string.Format("{0}", _restrictions.MinWMABrowsingBitrate));
            retVal.Add(keyPerfectCut, string.Format("{0}", _restrictions.PerfectCut_Browsing ? 1 : 0));
            retVal.Add(keyRecordabilityMin, string.Format("{0}", _restrictions.SongDetectionRate_Browsing));

            retVal.Add(keyBlackListed, string.Format("{0}", _restrictions.ShowBlackStations ? 1 : 0));
            retVal.Add(keyCountry, string.Format("{0}", CountryCode));

            retVal.Add(keyStreamFormat, string.Format("{0}", getStreamsTypeValue(false)));

            retVal.Add(GetResourceAndTilesParams("suggestion"));
            return retVal;
        }

        /// <summary>
        /// Minimal parameters for one station. Optional arguments left null are not sent.
        /// </summary>
        public NameValueCollection GetFilterParamsForSingleStation(string resource, string originResource = null, bool? includeSublists = null)
        {
            NameValueCollection retVal = HttpUtility.ParseQueryString(string.Empty);
            retVal.Add(keyResource, resource);
            if(originResource != null)
                retVal.Add(keyOriginalResource, originResource);
            if(includeSublists != null)
                retVal.Add(keyIncludeSublists, (includeSublists == false) ? "false" : "true");
            return retVal;
        }

        /// <summary>
        /// Main station-list filter. The massRipping flag selects the browsing or the mass-ripping
        /// set of grouping, bitrate, cut and detection-rate settings. Sort order and the blacklist
        /// flag are only sent for browsing. The station count and genre filter are only sent for
        /// mass ripping.
        /// </summary>
        public NameValueCollection GetFilterParams(bool massRipping, bool addOwnItems, bool isMassRippingGenreFilterActive = false, string resource = "radio", string origResource = null)
        {
            NameValueCollection retVal = HttpUtility.ParseQueryString(string.Empty);

            if (massRipping == false)
            {
                retVal.Add(keyStreamGrouping, string.Format("{0}", (int)_restrictions.MultiStreamsFilterDisplay));
                retVal.Add(keyMinMP3Bitrate, string.Format("{0}", _restrictions.MinMP3BrowsingBitrate));
                retVal.Add(keyMinAACBitrate, string.Format("{0}", _restrictions.MinAACBrowsingBitrate));
                retVal.Add(keyMinWMABitrate, string.Format("{0}", _restrictions.MinWMABrowsingBitrate));
                retVal.Add(keyPerfectCut, string.Format("{0}", _restrictions.PerfectCut_Browsing ? 1 : 0));
                retVal.Add(keyOrderBy, string.Format("{0}", SortTypeStringValue));
                retVal.Add(keyOrderDirection, string.Format("{0}", OrderDirectionStringValue));
                retVal.Add(keyRecordabilityMin, string.Format("{0}", _restrictions.SongDetectionRate_Browsing));
                retVal.Add(keyBlackListed, string.Format("{0}", _restrictions.ShowBlackStations ? 1 : 0));
            }
            else
            {
                retVal.Add(keyStreamGrouping, string.Format("{0}", (int)_restrictions.MultiStreamsFilterMassRipping));
                retVal.Add(keyMinMP3Bitrate, string.Format("{0}", _restrictions.MinMP3MassRippingBitrate));
                retVal.Add(keyMinAACBitrate, string.Format("{0}", _restrictions.MinAACMassRippingBitrate));
                retVal.Add(keyMinWMABitrate, string.Format("{0}", _restrictions.MinWMAMassRippingBitrate));
                retVal.Add(keyPerfectCut, string.Format("{0}", _restrictions.PerfectCut_Ripping ? 1 : 0));
                retVal.Add(keyRecordabilityMin, string.Format("{0}", _restrictions.SongDetectionRate_Ripping));

                // A station count is sent only when a limit exists, is selected and is not
                // int.MaxValue; an int.MaxValue limit leaves the key out.
                if (_rippingLimitDataModel != null && _rippingLimitDataModel.StationLimitation != null
                    && (_rippingLimitDataModel.StationLimitation.IsSelected && _rippingLimitDataModel.StationLimitation.CurrentLimit != int.MaxValue))
                {
                    retVal.Add(keyRippingStationsCount, string.Format("{0}", _rippingLimitDataModel.StationLimitation.CurrentLimit));
                }
                retVal.Add(keyMassRippingGenreFilter, isMassRippingGenreFilterActive ? "1" : "0");
            }
            // The format list follows the same mode, e.g. mass ripping with only mp3 enabled sends
            // "mp3".
            retVal.Add(keyStreamFormat, string.Format("{0}", getStreamsTypeValue(massRipping)));

            // Adding a whole collection merges its keys into this one; a key that is already
            // present would get the values comma-joined.
            retVal.Add(GetLeftSideRestrictionParams(addOwnItems));
            retVal.Add(GetCommonParams(resource, origResource));
            return retVal;
        }

        /// <summary>
        /// Produces either the full left-side restriction or a single leftSideMode=none. The two
        /// flags decide whether the selected items and the user's own items are included.
        /// </summary>
        public NameValueCollection GetLeftSideRestrictionParams(bool addOwnItems, bool addLeftSideSelectedRestriction = true)
        {
            NameValueCollection retVal = HttpUtility.ParseQueryString(string.Empty);

            {
                // The restriction applies only when left-side settings exist, the layout is not
                // single-column and some restriction is active.
                if (_leftSideRestrictions != null && _leftSideRestrictions.LayoutView != eColumnLayoutView.layout_1_column && !_leftSideRestrictions.IsNoRestriction())
                {
                    retVal.Add(keyLeftSideRestrictionType, string.Format("{0}", this.getLeftSideRestrictionType()));
                    string rv = this.getLeftSideRestrictionValues();
                    // The mode is still sent when the item list is empty or suppressed; only the
                    // items key is dropped.
                    if (addLeftSideSelectedRestriction && !string.IsNullOrEmpty(rv))
                    {
                        retVal.Add(keyLeftSideRestrictionValue, string.Format("{0}", rv));
                    }
                    string rvOwnItems = this.getLeftSideOwnItemsValues();
                    if (addOwnItems && !string.IsNullOrEmpty(rvOwnItems))
                    {
                        retVal.Add(keyLeftSideOwnItems, string.Format("{0}", rvOwnItems));
                    }
                }
                else
                {
                    // Null settings, the single-column layout or no active restriction all end up
                    // here.
                    retVal.Add(keyLeftSideRestrictionType, eLeftSideNavigationType.none.ToString());
                }
            }
            return retVal;
        }

        /// <summary>
        /// Location, resource and tiles parameters shared by the list builders. Country, latitude
        /// and longitude come from the static properties.
        /// </summary>
        private NameValueCollection GetCommonParams(string resourceName, string originalResoure = null)
        {
            NameValueCollection retVal = HttpUtility.ParseQueryString(string.Empty);

            retVal.Add(keyCountry, string.Format("{0}", CountryCode));
            retVal.Add(keyLatitude, string.Format("{0}", Latitude));
            retVal.Add(keyLongitude, string.Format("{0}", Longitude));
            retVal.Add(GetResourceAndTilesParams(resourceName));
            // Sublists are always excluded here; only GetFilterParamsForSingleStation lets the
            // caller choose.
            retVal.Add(keyIncludeSublists, "false");
            if (!string.IsNullOrEmpty(originalResoure))
                retVal.Add(keyOriginalResource, originalResoure);
            return retVal;
        }
    }
}
