/*
 * Sends radio favourite-list and blacklist operations to the server. Each public method builds a
 * request object through RadioAPI, BroadcastAPI or DragAndDropAPI and sends it synchronously with
 * Request(). The rename, create and activate methods parse the reply with AutoRipServerListParser,
 * AddManualStation inspects its reply directly, and the rest discard it. Methods that take
 * RTListItem lists share GetItemsIdAndResourceName to turn the items into server IDs and a
 * resource name, and they skip the request when that yields nothing usable. Query parameters come
 * from the QBuilder of the RTBusinessLogic given to the constructor.
 */
using IxroVex.TormeraServerAPI;
using BelsaTra.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;

namespace IxroVex.AutoRipContext
{
    public class RadioFavoritesBusinessLogic
    {
        /// <summary>
        /// Its QBuilder.GetResourceAndTilesParams supplies the query parameters for every list and
        /// blacklist request here except AddManualStation and the drag-and-drop calls.
        /// </summary>
        private RTBusinessLogic _radioBusinessLogic;
        /// <summary>
        /// Turns a raw Request() result into a typed response; only the rename, create and activate
        /// methods use it.
        /// </summary>
        private IxroVex.AutoRipContext.AutoRipServerListParser _dataParser;
        /// <summary>
        /// Holds the most recently built request; each call replaces it, while the drag-and-drop
        /// methods use a local variable instead.
        /// </summary>
        private BroadcastAPI _broadcastAPI;

        public RadioFavoritesBusinessLogic(RTBusinessLogic radioBusinessLogic)
        {
            _radioBusinessLogic = radioBusinessLogic;
            _dataParser = new AutoRipServerListParser();
        }

        // result.BasePath != null means success; otherwise error
        public RadioViewServerResponse RenameFavoriteList(string oldName, string newName)
        {
            _broadcastAPI = RadioAPI.RenameFavoriteList(oldName, newName,
                                                                 _radioBusinessLogic.QBuilder.GetResourceAndTilesParams("radio"));

            // The request uses the "radio" parameters; a parsed reply whose BasePath is null is
            // reported to the caller as a null return, so callers test the return for null rather
            // than reading BasePath.
            var result = _dataParser.ParseNewApiResponse(_broadcastAPI.Request()) as RadioViewServerResponse;

            if (result.BasePath == null) // error
            {
                return null;
            }
            else
            {
                return result;
            }
        }

        // result.BasePath != null means success; otherwise error
        public RadioViewServerResponse AddFavoriteList(string name)
        {
            // Same build, send, parse and null-on-missing-BasePath sequence as RenameFavoriteList,
            // with the create call for a list named name.
            _broadcastAPI = RadioAPI.CreateFavoriteList(name,
                                                                 _radioBusinessLogic.QBuilder.GetResourceAndTilesParams("radio"));

            var result = _dataParser.ParseNewApiResponse(_broadcastAPI.Request()) as RadioViewServerResponse;

            if (result.BasePath == null) // error
            {
                return null;
            }
            else
            {
                return result;
            }
        }

        // result.BasePath != null means success; otherwise error
        public RadioViewServerResponse SetActiveFavoriteList(string name)
        {
            // Same sequence again, with the activate call for the list named name.
            _broadcastAPI = RadioAPI.ActivateFavoriteList(name,
                                                          _radioBusinessLogic.QBuilder.GetResourceAndTilesParams("radio"));

            var result = _dataParser.ParseNewApiResponse(_broadcastAPI.Request()) as RadioViewServerResponse;

            if (result.BasePath == null) // error
            {
                return null;
            }
            else
            {
                return result;
            }
        }

        public void DeleteFavoriteList(string name)
        {
            _broadcastAPI = RadioAPI.DeleteFavoriteList(name,
                                                        _radioBusinessLogic.QBuilder.GetResourceAndTilesParams("radio"));

            // The reply is discarded, so the caller gets no result or error value from the
            // deletion.
            _broadcastAPI.Request();
        }

        public void AddManualStation(Dictionary<string, object> manualStationParams)
        {
            // The caller's parameter dictionary is passed straight to the request, without the
            // QBuilder parameters the other list calls add.
            _broadcastAPI = RadioAPI.ManualAddFavStation(manualStationParams);
            var result = _broadcastAPI.Request();

            // expected a single item in the response
            if (result is Dictionary<string, object>)
            {
                var dic = result as Dictionary<string, object>;
                // If the reply is not a dictionary, lacks "streamUID", or holds a null or
                // non-string value there, nothing is shown and no error is raised.
                if (dic.ContainsKey("streamUID"))
                {
                    var streamUID = dic["streamUID"];
                    if (streamUID != null && streamUID is string)
                    {
                        // BeginInvoke queues the display update on UIDispatcher.Dispatcher at
                        // Background priority and returns at once, so the station is shown later
                        // on that dispatcher's thread, not inside this call.
                        UIDispatcher.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate
                        {
                            MOP.RadioStationsManager.showStationInItemDisplay(streamUID as string);
                        }));
                    }
                }
            }
        }

        public void AddStationsToActiveFavList(List<RTListItem> items)
        {
            string resource = null;
            // resource is set from the first item's ResourceName, while itemIds keeps only
            // RTListServerItem entries.
            var itemIds = GetItemsIdAndResourceName(items, ref resource);

            // The guard tests items, not itemIds, so a non-empty list holding no RTListServerItem
            // still sends a request, with an empty ID list.
            if (items != null && items.Count > 0 && !string.IsNullOrEmpty(resource))
            {
                _broadcastAPI = BroadcastAPI.AddStreamIDsToActiveFavList(itemIds,
                                                                     _radioBusinessLogic.QBuilder.GetResourceAndTilesParams(resource));

                // don't care about response
                _broadcastAPI.Request();
            }
        }

        public void RemoveStationsFromAllList(List<RTListItem> items)
        {
            string resource = null;
            var itemIds = GetItemsIdAndResourceName(items, ref resource);

            // Same items-based guard as AddStationsToActiveFavList, here sending the
            // delete-from-all request.
            if (items != null && items.Count > 0 && !string.IsNullOrEmpty(resource))
            {
                _broadcastAPI = BroadcastAPI.DeleteStreamIDsFromAllList(itemIds,
                                                                     _radioBusinessLogic.QBuilder.GetResourceAndTilesParams(resource));

                // don't care about response
                _broadcastAPI.Request();
            }
        }

        public void RemoveStationsFromCurrentList(List<RTListItem> items)
        {
            string resource = null;
            var itemIds = GetItemsIdAndResourceName(items, ref resource);

            // Same items-based guard, here sending the delete-from-current request.
            if (items != null && items.Count > 0 && !string.IsNullOrEmpty(resource))
            {
                _broadcastAPI = BroadcastAPI.DeleteStreamIDsFromCurrentList(itemIds,
                                                                     _radioBusinessLogic.QBuilder.GetResourceAndTilesParams(resource));

                // don't care about response
                _broadcastAPI.Request();
            }
        }

        public void RemoveStationsFromActiveList(List<RTListItem> items)
        {
            string resource = null;
            var itemIds = GetItemsIdAndResourceName(items, ref resource);

            // This guard tests itemIds, so a request goes out only when at least one
            // RTListServerItem was found and the first item has a non-empty resource name.
            if (itemIds != null && itemIds.Count > 0 && !string.IsNullOrEmpty(resource))
            {
                _broadcastAPI = BroadcastAPI.DeleteStreamIDsFromActiveFavList(itemIds,
                                                                     _radioBusinessLogic.QBuilder.GetResourceAndTilesParams(resource));

                _broadcastAPI.Request();
            }
        }

        public void RemoveStationsFromOtherList(List<RTListItem> items)
        {
            string resource = null;
            var itemIds = GetItemsIdAndResourceName(items, ref resource);

            if (itemIds != null && itemIds.Count > 0 && !string.IsNullOrEmpty(resource))
            {
                // Same itemIds-based guard as RemoveStationsFromActiveList, with the
                // delete-from-other-lists call.
                _broadcastAPI = BroadcastAPI.DeleteStreamIDsFromOtherThanList(itemIds,
                                                                              _radioBusinessLogic.QBuilder.GetResourceAndTilesParams(resource));

                _broadcastAPI.Request();
            }
        }

        /// <summary>
        /// Example: items [server item ID 5, a non-server item, server item ID 9] with the first
        /// item's ResourceName "radio" return [5, 9] and set resource to "radio". A null or empty
        /// list returns null and leaves resource as the caller set it. The name always comes from
        /// the first item, even if that item is not a server item, and differing names among the
        /// items are not checked.
        /// </summary>
        private List<int> GetItemsIdAndResourceName(List<RTListItem> items, ref string resource)
        {
            List<int> itemIds = null;
            if (items != null && items.Count > 0)
            {
                itemIds = items.OfType<RTListServerItem>().Select(p => p.ItemID).ToList<int>();
                resource = items.First().ResourceName;
            }

            return itemIds;
        }


        // DnD

        public void MoveStation(int itemIdSource, int itemIdTarget, bool moveBefore)
        {
            // true maps to before and false to after; the enum member's name, for example
            // "before", is what the target item receives as its position.
            DragAndDropAPI.eDropPosition drop_position = moveBefore ? DragAndDropAPI.eDropPosition.before
                                                                    : DragAndDropAPI.eDropPosition.after;

            List < DragAndDropAPI.DragSourceItem > source = new List<DragAndDropAPI.DragSourceItem>();
            // Source and target both use the "broadcast" resource, Radio type and "data"
            // subresource, so only the item IDs and the position differ; IDs are sent as strings,
            // 42 becoming "42".
            source.Add(new DragAndDropAPI.DragSourceItem("broadcast", 
                                                         TormeraServerBaseAPI.ResourceType.Radio, 
                                                         "data", 
                                                         itemIdSource.ToString()));

            DragAndDropAPI.DropTargetItem targetItem = new DragAndDropAPI.DropTargetItem("broadcast",
                                                                                         TormeraServerBaseAPI.ResourceType.Radio,
                                                                                         "data",
                                                                                         itemIdTarget.ToString(),
                                                                                         drop_position.ToString());
            // The reply is not read, so a failed move is not reported to the caller.
            var api = DragAndDropAPI.DropItems(source, targetItem);
            api.Request();
        }

        /// <summary>
        /// Unlike MoveStation, the subresources come from the caller and the drop position is
        /// always on, placing the source item onto the target item rather than beside it.
        /// </summary>
        public void AddStationByDragAndDrop(int serverItemIdSource, int favListItemIdTarget, 
                                            string source_subresource, string target_subresource)
        {
            List<DragAndDropAPI.DragSourceItem> sources = new List<DragAndDropAPI.DragSourceItem>();
            sources.Add(new DragAndDropAPI.DragSourceItem("broadcast", 
                                                          TormeraServerBaseAPI.ResourceType.Radio,
                                                          source_subresource, 
                                                          serverItemIdSource.ToString()));

            var drop_position = DragAndDropAPI.eDropPosition.on;
            DragAndDropAPI.DropTargetItem targetItem = new DragAndDropAPI.DropTargetItem("broadcast",
                                                                                         TormeraServerBaseAPI.ResourceType.Radio,
                                                                                         target_subresource,
                                                                                         favListItemIdTarget.ToString(),
                                                                                         drop_position.ToString());
            // As in MoveStation, the request is sent and its reply is ignored.
            var api = DragAndDropAPI.DropItems(sources, targetItem);
            api.Request();
        }

        public void AddStationsBlackList(List<RTListItem> items)
        {
            string resource = null;
            var itemIds = GetItemsIdAndResourceName(items, ref resource);

            // Only RTListServerItem IDs are added to the blacklist; with none found, or no
            // resource name on the first item, no request is sent.
            if (itemIds != null && itemIds.Count > 0 && !string.IsNullOrEmpty(resource))
            {
                _broadcastAPI = BroadcastAPI.AddStreamIDsBlacklist(itemIds,
                                                                   _radioBusinessLogic.QBuilder.GetResourceAndTilesParams(resource));

                _broadcastAPI.Request();
            }
        }

        public void RemoveStationsFromBlackList(List<RTListItem> items)
        {
            string resource = null;
            var itemIds = GetItemsIdAndResourceName(items, ref resource);

            if (itemIds != null && itemIds.Count > 0 && !string.IsNullOrEmpty(resource))
            {
                // Mirrors AddStationsBlackList with the remove call, under the same itemIds-based
                // guard and with the reply ignored.
                _broadcastAPI = BroadcastAPI.RemoveStreamIDsBlacklist(itemIds,
                                                                      _radioBusinessLogic.QBuilder.GetResourceAndTilesParams(resource));

                _broadcastAPI.Request();
            }
        }
    }
}
