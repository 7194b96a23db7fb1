/*
 * The answer is reduced to a list of entries according to its view type. The resource name then
 * chooses between the playing item and the displayed item. The item is resolved, fed with the
 * entries and then routed by resource. Two optional extras follow: a favourite change and a
 * callback that gets the raw result.
 */
using System.Collections.Generic;
using GlobalPlayer;
using jData;
using jData.broadcast.radio;
using IxroVex.TormeraServerAPI;

namespace IxroVex
{
    public partial class ItemDisplayAndPlayerBusinessLogic
    {
        /// <summary>
        /// Applies a server answer. The answer's entries update the living item of the requested
        /// resource (the one given with the request, else the current one, else a radio item made
        /// from the answer); it then becomes the playing item (started when asked) or the
        /// displayed item. A failed request (null) changes nothing.
        /// </summary>
        private void OnServerRequestDone(object result, RequestParams requestParams, PlayList displayList, PlayList playList)
        {
            if (result == null)
            {
                return;
            }

            List<ListItem> entries = null;
            // view stays null when the result is not a jData.broadcast.ListView; then only
            // requestParams.resource can name the resource.
            jData.broadcast.ListView view = result as jData.broadcast.ListView;
            // A single-station view becomes a one-entry list, and browse and simple lists give
            // their data; any other result leaves entries null, which the base parse ignores.
            if (result is SingleStationView)
                entries = new List<ListItem> { (result as SingleStationView).stationDetails };
            else if (result is jData.broadcast.BrowseListView)
                entries = (result as jData.broadcast.BrowseListView).data;
            else if (result is SimpleListView)
                entries = (result as SimpleListView).data;

            // The resource given with the request wins over the one the answer carries.
            string resource = requestParams.resource ?? (view != null ? view.resource : null);
            bool isPlayResource = BroadcastDisplayAPI.RESOURCE_CURRENTPLAYINGITEM == resource;

            LivingItemDisplayData item = requestParams.livingItem;
            if (item == null)
            {
                item = isPlayResource ? getCurrentPlayItem<LivingItemDisplayData>() : getCurrentDisplayItem<LivingItemDisplayData>();
            }
            StreamListItem station = (entries != null && entries.Count > 0) ? entries[0] as StreamListItem : null;
            // Example: the display item is for stream A and the answer's station is stream B; a
            // new radio item for B is built, so B's data never overwrites A's item.
            if (station != null && station.stream != null && (item == null || item.LivingItemBroadcastUID != station.stream.streamUID))
            {
                item = new Radio_LivingItemDisplayData(station.stream.streamUID, null, requestParams.originResource, requestParams.basePath, requestParams.navigationUrl);
                item.Headline = item.PlayerDisplayName = station.stream.name;
            }

            if (item != null)
            {
                item.parseLivingItemIntoItemDisplayData(entries, resource);

                if (isPlayResource)
                {
                    setPlayItem(item);
                    // Without a play list passed in, the model's current play list is used.
                    PlayList list = playList ?? PlayingItem_DataModel.CurrentPlayList;
                    setCurrentPlayingItemX(list, item);
                    if (requestParams.startPlaying)
                    {
                        setPlayState(list, item, list.playItemX(item, true));
                    }
                }
                else if (BroadcastDisplayAPI.RESOURCE_ITEMDISPLAY == resource)
                {
                    // A resource that is neither the playing nor the display one updates the item
                    // without showing or playing it.
                    setDisplayItem(item);
                    setCurrentDisplayItem(displayList, item);
                }

                // setAsFavorites is nullable: no value means the request asked for no favourite
                // change, and only radio items are handled.
                if (requestParams.setAsFavorites.HasValue && item is Radio_LivingItemDisplayData)
                {
                    AddRadioStreamToFavList(item as Radio_LivingItemDisplayData, requestParams.setAsFavorites.Value);
                }
            }

            // The callback gets the raw result even when no item was found; a null result never
            // reaches it because of the early return.
            if (requestParams.SingleStationRequestDelegate != null)
            {
                requestParams.SingleStationRequestDelegate(result);
            }
        }
    }
}
