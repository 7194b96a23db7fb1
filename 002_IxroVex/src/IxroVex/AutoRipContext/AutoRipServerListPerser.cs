/*
 * Converts deserialized server objects from the jData namespaces into the client's list and view
 * models. ParseNewApiResponse checks the runtime type of the response and copies its header fields
 * into a RadioViewServerResponse. It sends each item list through JsonListToRTList, which calls
 * JSONItemToRTListItem for every item; breadcrumbs go through JsonToBreadcrumbList, and
 * drop-target lists are read by reflection in ExtractDropTargetTypes. ParseExtendedStreamBase
 * copies stream settings into an ExtendedStreamData. The parser keeps no state of its own, and a
 * null response, or one of no handled type, comes back as a mostly default-filled object.
 */
using IxroVex.Discography;
using BelsaTra.BaseServices.DebugUtils;
using BelsaTra.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace IxroVex.AutoRipContext
{
    /// <summary>
    /// Result of ParseNewApiResponse. Which properties get filled depends on the branch taken
    /// there, so a property a branch doesn't touch keeps its constructor value or its type default.
    /// </summary>
    public class RadioViewServerResponse
    {
        /// <summary>
        /// Filters and DropTargetTypes start as empty collections, so callers can enumerate them
        /// without a null check. Data, LeftSideList, LeftSideOwnList and BreadcrumbList stay null
        /// until a branch fills them.
        /// </summary>
        public RadioViewServerResponse()
        {
            IsDeleteFavListEnabled = false;
            ActiveFavoritesList = null;
            CurrentFavoritesList = null;
            SearchQuery = null;
            IsBackEnabled = false;
            StationDetails = null;
            DropTargetTypes = new Dictionary<string, List<string>>();
            Filters = new List<ServerSide_Filter>();
            IsSimpleListViewResponse = false;
        }

        /// <summary>
        /// Set to true only in the SimpleListView branch.
        /// </summary>
        public bool IsSimpleListViewResponse { get; set; }

        public string Resource { get; set; }
        public List<object> Data { get; set; }
        public List<RTListItem> LeftSideList { get; set; }
        public List<RTListItem> LeftSideOwnList { get; set; }
        public List<RTListItem> BreadcrumbList { get; set; }
        public string MassRecordingTitle { get; set; }
        public string MassRecordingUrl { get; set; }
        public int TotalStationsCount { get; set; }
        public int FilterStationsCount { get; set; }
        public string BasePath { get; set; }
        public string RestrictionType { get; set; }
        public List<int> RestrictionValues { get; set; }
        public List<string> OwnItemsRestrictionValues { get; set; }
        public string Genre { get; set; }
        public string SearchQuery { get; set; }
        public string ActiveFavoritesList { get; set; }
        public string CurrentFavoritesList { get; set; }
        public bool IsDeleteFavListEnabled { get; set; }
        /// <summary>
        /// Null means the response carried no pin state. Otherwise it is derived from the integer
        /// isPinned: 0 gives false and any other value gives true.
        /// </summary>
        public bool? IsCurrentViewPinned { get; set; }
        public int Revision { get; set; }
        public bool IsBackEnabled { get; set; }
        /// <summary>
        /// Keeps the enum's default value unless the BrowseListView branch sets it.
        /// </summary>
        public eRadioViewNavigationType RadioNavType { get; set; }
        public RTListServerItem StationDetails { get; set; }
        public string RecordingStationsNavigationURL { get; set; }
        public bool SuitableForMassripping { get; set; }

        public List<ServerSide_Filter> Filters { get; set; }
        public Dictionary<string, List<string>> DropTargetTypes { get; set; }
    }

    public class AutoRipServerListParser
    {
        public AutoRipServerListParser()
        {
        }

        /// <summary>
        /// Maps one server item to a view item by its runtime type, testing types in this order.
        /// The Country, Genre, Artist, FavList and PinnedItem tests are reached only for objects
        /// that first passed the Label test with a valid navigation target type. The result is null
        /// for types that match nothing, for labels whose target type fails validation, and for
        /// podcast items lacking a Podcast or a PodcastEpisode.
        /// </summary>
        private static object JSONItemToRTListItem(object o, bool leftSide, bool ownItems, string resource, string basePath)
        {
            object retObj = null;
            if (o is jData.broadcast.radio.StreamListItem)
            {
                retObj = new RTListServerItem(o as jData.broadcast.radio.StreamListItem);
            }
            else if (o is jData.broadcast.podcast.PodcastListItem)
            {
                jData.broadcast.podcast.PodcastListItem v = o as jData.broadcast.podcast.PodcastListItem;
                if (v.podcast is jData.broadcast.podcast.Podcast && v.latestEpisode is jData.broadcast.podcast.PodcastEpisode)
                {
                    // The podcast item is built for the single-station location and then filled
                    // from the podcast, its latest episode and the whole list item.
                    Podcast.PodcastItem pd = new Podcast.PodcastItem(false, v.podcast.podcastUID, Podcast.PodcastItem.ShowPodcastDetailsFromOtherTab, PodcastItemLocation.RadioSingleStation);
                    pd.updateFromServer(v.podcast, v.latestEpisode, v);
                    retObj = pd;
                }
            }
            else if (o is jData.broadcast.Label && jData.ValidateJsonHelper.IsNavigationTargetTypeValid((o as jData.broadcast.Label).navigationTargetType)) // check first ..
            {
                // Left-side lists take precedence over the type-specific mappings below: any
                // left-side label becomes a left-side item, and the ownItems flag picks the
                // own-item variant.
                if (leftSide)
                {
                    jData.broadcast.Label lbl = o as jData.broadcast.Label;
                    if (!ownItems)
                    {
                        if (o is jData.broadcast.Genre && lbl.navigationURL == null) // a genre normally should have const links - this one obviously has none => a sub-genre
                        {
                            retObj = new RTListLeftSideSubGenre(o as jData.broadcast.Label);
                        }
                        else
                        {
                            retObj = new RTListLeftSideItem(o as jData.broadcast.Label);
                        }
                    }
                    else
                    {
                        retObj = new RTListLeftSideOwnItem(o as jData.broadcast.Label);
                    }
                }
                else if (o is jData.broadcast.Country)
                {
                    retObj = new RTListCountryItem(o as jData.broadcast.Country);
                }
                else if (o is jData.broadcast.Genre)
                {
                    retObj = new RTListGenreItem(o as jData.broadcast.Genre);
                }
                else if (o is jData.broadcast.Artist)
                {
                    retObj = new RTListArtistItem(o as jData.broadcast.Artist);
                }
                else if (o is jData.broadcast.FavList)
                {
                    retObj = new RTFavListItem(o as jData.broadcast.FavList);
                }
                else if (o is jData.broadcast.PinnedItem)
                {
                    retObj = new RTListPinbarItem(o as jData.broadcast.PinnedItem);
                }
                else // not a known c# mapping for the label implementation - get the next best item: either labelitem or static item
                {
                    jData.broadcast.Label lbl = o as jData.broadcast.Label;
                    // Both a null URL and an empty URL lead to the static item.
                    if (!string.IsNullOrEmpty(lbl.navigationURL))
                    {
                        retObj = new RTListLabelItem(lbl);
                    }
                    else
                    {
                        retObj = new RTListStaticItem(lbl);
                    }
                }
            }
            else if (o is jData.broadcast.radio.TrackHistoryListItem)
            {
                retObj = new RTHistoryItem(o as jData.broadcast.radio.TrackHistoryListItem);
            }
            else if (o is jData.broadcast.radio.SocialRadioListItem)
            {
                retObj = new RTListSocialItem(o as jData.broadcast.radio.SocialRadioListItem);
            }
            // Results that are not RTListItem are returned without ResourceName and ViewPath.
            if (retObj != null && retObj is RTListItem)
            {
                (retObj as RTListItem).ResourceName = resource;
                (retObj as RTListItem).ViewPath = basePath;
            }
            return retObj;
        }

        /// <summary>
        /// Items that map to null are dropped, so the output can be shorter than the input and its
        /// indexes need not match. An empty input gives an empty list, and a null input would throw
        /// at the foreach, which is why every caller checks for null first.
        /// </summary>
        private static List<object> JsonListToRTList(List<jData.ListItem> jsonList, bool leftSide, bool ownItems, string resource, string basePath)
        {
            List<object> l = new List<object>();
            foreach (jData.ListItem o in jsonList)
            {
                object rt = JSONItemToRTListItem(o, leftSide, ownItems, resource, basePath);
                if (rt != null)
                {
                    l.Add(rt);
                }
            }
            return l;
        }

        /// <summary>
        /// Skips labels whose navigation target type fails validation, and skips null entries,
        /// because they fail every `is` test. Artist is tested before Label, so artists become
        /// artist items and every other label becomes a label item.
        /// </summary>
        private static List<RTListItem> JsonToBreadcrumbList(List<jData.broadcast.Label> brdList)
        {
            List<RTListItem> lv = new List<RTListItem>();
            foreach (object o in brdList)
            {
                if (o is jData.broadcast.Label && !jData.ValidateJsonHelper.IsNavigationTargetTypeValid((o as jData.broadcast.Label).navigationTargetType))
                {
                    continue;
                }
                if (o is jData.broadcast.Artist)
                {
                    lv.Add(new RTListArtistItem(o as jData.broadcast.Artist));
                }
                else if (o is jData.broadcast.Label)
                {
                    lv.Add(new RTListLabelItem(o as jData.broadcast.Label));
                }
            }
            return lv;
        }

        /// <summary>
        /// Collects each public or non-public instance property whose name ends in the suffix,
        /// keyed by the name before the suffix. For example, a property
        /// "station_dropTargetForTypes" becomes key "station". Each such property is cast to
        /// List&lt;string&gt;, and a null value is stored as null.
        /// </summary>
        private static Dictionary<string, List<string>> ExtractDropTargetTypes(Object lst)
        {
            string dropSuffix = "_dropTargetForTypes";
            PropertyInfo[] PI = lst.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            Dictionary<string, List<string>> lRet = new Dictionary<string, List<string>>();
            foreach (PropertyInfo fi in PI.Where(f => f.Name.EndsWith(dropSuffix)).ToList())
            {
                string nm = fi.Name;
                List<string> lst2 = ((List<string>)fi.GetValue(lst, null));
                int pos = nm.IndexOf(dropSuffix);
                if (pos != -1)
                {
                    nm = nm.Substring(0, pos);
                }

                lRet.Add(nm, lst2);
            }

            return lRet;
        }

        /// <summary>
        /// Runs inside a ScopedTraceNET scope. Drop-target types are read from any non-null
        /// response before the type checks, so they are filled even for a response of no handled
        /// type. The return type is Object, but the value is always a RadioViewServerResponse.
        /// </summary>
        public Object ParseNewApiResponse(Object jsn)
        {
            using (new ScopedTraceNET("ParseNewApiResponse"))
            {
                RadioViewServerResponse ret = new RadioViewServerResponse();

                if (jsn != null)
                {
                    ret.DropTargetTypes = ExtractDropTargetTypes(jsn);
                    if (jsn is jData.broadcast.radio.SimpleListView)
                    {
                        jData.broadcast.radio.SimpleListView slv = jsn as jData.broadcast.radio.SimpleListView;
                        ret.Revision = slv.revision;
                        ret.Resource = slv.resource;
                        ret.BasePath = slv.basePath;
                        ret.IsSimpleListViewResponse = true;
                        if (slv.data != null)
                        {
                            // Items are mapped as non-left-side items. The resource and base path
                            // stamped on each item come from this response.
                            ret.Data = JsonListToRTList(slv.data, false, false, slv.resource, ret.BasePath);
                            if (ret.Data != null)
                            {
                                // Label items get an OldContext computed from the response base
                                // path and their own navigation URL; the other item kinds are left
                                // unchanged.
                                foreach (RTListItem itm_base in ret.Data.OfType<RTListItem>().ToList())
                                {
                                    if (itm_base is RTListLabelItem)
                                    {
                                        RTListLabelItem itm = itm_base as RTListLabelItem;
                                        itm.OldContext = RTListLabelItem.TranslateToNewApiToOldContext(ret.BasePath, itm.NavigationUrl);
                                    }
                                }
                            }
                        }
                    }
                    else if (jsn is jData.broadcast.radio.SingleStationEntity)
                    {
                        jData.broadcast.radio.SingleStationEntity stationEntity = jsn as jData.broadcast.radio.SingleStationEntity;
                        ret.Revision = stationEntity.revision;
                        ret.Resource = stationEntity.resource;
                        ret.BasePath = stationEntity.basePath;
                        ret.IsBackEnabled = stationEntity.isBackEnabled;
                        // The `as` cast yields null when the data does not map to an
                        // RTListServerItem; in JSONItemToRTListItem that happens for anything
                        // other than a StreamListItem.
                        ret.StationDetails = JSONItemToRTListItem(stationEntity.data, false, false, stationEntity.resource, ret.BasePath) as RTListServerItem;
                    }
                    else if (jsn is jData.broadcast.radio.SingleStationView)
                    {
                        // Clears idle podcast item states held for the single-station location in
                        // the shared PodcastItemsStates instance before this view's fields are
                        // read.
                        PodcastItemsStates.Instance.cleanupIdleItemStates(PodcastItemLocation.RadioSingleStation);
                        jData.broadcast.radio.SingleStationView lv = jsn as jData.broadcast.radio.SingleStationView;
                        ret.Revision = lv.revision;
                        ret.Resource = lv.resource;
                        ret.BasePath = lv.basePath;
                        ret.IsBackEnabled = lv.isBackEnabled;
                        ret.TotalStationsCount = lv.allStationsCount;
                        ret.FilterStationsCount = lv.filteredStationsCount;
                        if (lv.isPinned != null)
                        {
                            ret.IsCurrentViewPinned = lv.isPinned == 0 ? false : true;
                        }
                        ret.SearchQuery = lv.query;
                        ret.IsDeleteFavListEnabled = lv.isDeleteFavListEnabled;
                        ret.ActiveFavoritesList = lv.activeFavList;
                        ret.CurrentFavoritesList = lv.favListName;
                        if (lv.breadcrumbs != null)
                        {
                            ret.BreadcrumbList = JsonToBreadcrumbList(lv.breadcrumbs);
                        }
                        // Unlike the SingleStationEntity branch, stationDetails is wrapped
                        // directly, without going through JSONItemToRTListItem.
                        ret.StationDetails = new RTListServerItem(lv.stationDetails);
                    }
                    else if (jsn is jData.broadcast.radio.BrowseListView)
                    {
                        jData.broadcast.radio.BrowseListView lv = jsn as jData.broadcast.radio.BrowseListView;
                        // Inside this branch the test always succeeds, because the outer check
                        // already matched BrowseListView.
                        if (lv is jData.broadcast.radio.BrowseListView)
                        {
                            ret.Resource = lv.resource;
                            ret.BasePath = lv.basePath;
                            ret.Revision = lv.revision;
                            ret.IsBackEnabled = lv.isBackEnabled;
                            ret.MassRecordingTitle = lv.massrippingTitle;
                            ret.TotalStationsCount = lv.allStationsCount;
                            ret.FilterStationsCount = lv.filteredStationsCount;
                            ret.MassRecordingUrl = lv.massrippingNavigationURL;
                            ret.RestrictionType = lv.leftSideMode;
                            ret.RestrictionValues = lv.leftSideSelectedItems;
                            ret.OwnItemsRestrictionValues = lv.leftSideOwnSelectedItems;
                            ret.Genre = lv.Genre;
                            ret.ActiveFavoritesList = lv.activeFavList;
                            ret.CurrentFavoritesList = lv.favListName;
                            ret.IsDeleteFavListEnabled = lv.isDeleteFavListEnabled;
                            if (lv.isPinned != null)
                            {
                                ret.IsCurrentViewPinned = lv.isPinned == 0 ? false : true;
                            }
                            ret.SearchQuery = lv.query;
                            // Starts as normal and is replaced by the first matching subtype in
                            // the else-if chain below. A browse view of no listed subtype stays
                            // normal.
                            ret.RadioNavType = eRadioViewNavigationType.normal;
                            ret.RecordingStationsNavigationURL = lv.recordingStationsNavigationURL;
                            ret.SuitableForMassripping = lv.suitableForMassripping;
                            if (lv is jData.broadcast.radio.HomeListView)
                            {
                                ret.RadioNavType = eRadioViewNavigationType.main;
                            }
                            else if (lv is jData.broadcast.radio.FavoriteListView)
                            {
                                ret.RadioNavType = eRadioViewNavigationType.favorite;
                            }
                            else if (lv is jData.broadcast.radio.FavoritesListView)
                            {
                                ret.RadioNavType = eRadioViewNavigationType.favoritelist_manager;
                            }
                            else if (lv is jData.broadcast.radio.SearchListView)
                            {
                                ret.RadioNavType = eRadioViewNavigationType.search;
                            }
                            else if (lv is jData.broadcast.radio.RecordingListView)
                            {
                                ret.RadioNavType = eRadioViewNavigationType.recording;
                            }
                            else if (lv is jData.broadcast.radio.WishListView)
                            {
                                ret.RadioNavType = eRadioViewNavigationType.wishhunting;
                            }
                            else if (lv is jData.broadcast.radio.BlackListView)
                            {
                                ret.RadioNavType = eRadioViewNavigationType.banned;
                            }
                            // A null data list leaves Data null, and the loop below then iterates
                            // an empty list instead.
                            ret.Data = lv.data != null ? JsonListToRTList(lv.data, false, false, ret.Resource, ret.BasePath) : null;
                            foreach (RTListItem itm_base in (ret.Data ?? new List<object>()).OfType<RTListItem>())
                            {
                                if (itm_base is RTListLabelItem)
                                {
                                    RTListLabelItem itm = itm_base as RTListLabelItem;
                                    itm.OldContext = RTListLabelItem.TranslateToNewApiToOldContext(ret.BasePath, itm.NavigationUrl);
                                }
                            }
                            if (lv.breadcrumbs != null)
                            {
                                ret.BreadcrumbList = JsonToBreadcrumbList(lv.breadcrumbs);
                            }
                            if (lv.leftSideItems != null)
                            {
                                // Left-side items are mapped with leftSide set to true, and
                                // results that are not RTListItem are filtered out. The own-items
                                // list below does the same with ownItems set to true.
                                List<Object> lst = JsonListToRTList(lv.leftSideItems, true, false, ret.Resource, ret.BasePath);
                                if (lst != null)
                                {
                                    ret.LeftSideList = lst.OfType<RTListItem>().ToList();
                                }
                            }
                            if (lv.leftSideOwnItems != null)
                            {
                                List<Object> lst = JsonListToRTList(lv.leftSideOwnItems, true, true, ret.Resource, ret.BasePath);
                                if (lst != null)
                                {
                                    ret.LeftSideOwnList = lst.OfType<RTListItem>().ToList();
                                }
                            }

                            // Filters is emptied and then refilled from the response. A null
                            // filters list leaves it empty.
                            ret.Filters.Clear();
                            if (lv.filters != null)
                            {
                                lv.filters.ForEach(f => ret.Filters.Add(new ServerSide_Filter(f)));
                            }
                        }
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// Copies mirror URLs and stream settings from an ExtendedStreambase. The mirrors are
        /// appended to whatever mirrorUrlList holds on a fresh ExtendedStreamData. A null input, or
        /// an input of another type, returns the object exactly as constructed.
        /// </summary>
        public AutoRip.ExtendedStreamData ParseExtendedStreamBase(Object jsn)
        {
            AutoRip.ExtendedStreamData exSD = new AutoRip.ExtendedStreamData();
            if (jsn != null)
            {
                if (jsn is jData.broadcaststream.radio.ExtendedStreambase)
                {
                    jData.broadcaststream.radio.ExtendedStreambase exStr = jsn as jData.broadcaststream.radio.ExtendedStreambase;
                    exSD.mirrorUrlList.AddRange(exStr.mirrors);
                    exSD.fingerprintSecret = exStr.fingerprintSecret;
                    exSD.fingerprintRecording = exStr.fingerprintRecording;
                    exSD.silenceLength = exStr.silenceLength;
                    exSD.offsetFromTagChange = exStr.offsetFromTagChange;
                    exSD.preSearchWindowSize = exStr.preSearchWindowSize;
                    exSD.postSearchWindowSize = exStr.postSearchWindowSize;
                    exSD.prePad = exStr.prePad;
                    exSD.postPad = exStr.postPad;
                }
            }
            return exSD;
        }
    }
}
