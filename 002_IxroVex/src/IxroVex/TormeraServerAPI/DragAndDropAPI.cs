/*
 * Sends a drag-and-drop action to the server: one or more dragged items and the list or item they
 * were dropped on. The nested classes hold the public fields that make up the POST body, and each
 * turns its ResourceType into a resource string when constructed. DropItems puts the sources under
 * dragSourceItems and the target under one of two keys, then returns an unsent request for the
 * caller to send.
 */
using System.Collections.Generic;

namespace IxroVex.TormeraServerAPI
{
    /// <summary>
    /// drag and drop REST-API
    /// </summary>
    public class DragAndDropAPI : TormeraServerBaseAPI
    {


        public enum eDropPosition { before, on, after }


        #region public members

        private static string FUNCTIONALITY = "draganddrop";

        /// <summary>
        /// Base for both target kinds; resource holds the string from getResourceString, not the
        /// enum value.
        /// </summary>
        public class DropTarget
        {
            public DropTarget(string functionality, ResourceType resourceType, string subresource)
            {
                this.functionality = functionality;
                this.resource = getResourceString(resourceType);
                this.subresource = subresource;
            }

            public string functionality;
            public string resource;
            public string subresource;
        }

        /// <summary>
        /// Adds no fields; its type alone makes DropItems send it as dropTargetList.
        /// </summary>
        public class DropTargetList : DropTarget
        {
            public DropTargetList(string functionality, ResourceType resourceType, string subresource)
                : base(functionality, resourceType, subresource)
            { }
        }

        /// <summary>
        /// Targets one item; position is a plain string chosen by the caller.
        /// </summary>
        public class DropTargetItem : DropTarget
        {
            public DropTargetItem(string functionality, ResourceType resourceType, string subresource, string itemId, string position)
                : base(functionality, resourceType, subresource)
            {
                this.itemId = itemId;
                this.position = position;
            }

            public string itemId;
            public string position;
        }

        /// <summary>
        /// Mirrors DropTarget's fields plus itemId, converting the resource type the same way.
        /// </summary>
        public class DragSourceItem
        {
            public DragSourceItem(string functionality, ResourceType resourceType, string subresource, string itemId)
            {
                this.functionality = functionality;
                this.resource = getResourceString(resourceType);
                this.subresource = subresource;
                this.itemId = itemId;
            }

            public string functionality;
            public string resource;
            public string subresource;
            public string itemId;
        }

        #endregion

        public DragAndDropAPI(TormeraServerBaseAPI apiBase) : base(apiBase) 
        {
           
        }

        public static DragAndDropAPI DropItems(List<DragAndDropAPI.DragSourceItem> dragSourceItems, DropTarget dropTarget) 
        {
            Dictionary<string, object> postParams = new Dictionary<string, object>();
            postParams.Add("dragSourceItems", dragSourceItems);

            // Any target that is not a DropTargetList, a plain DropTarget included, goes under
            // dropTargetItem.
            if (dropTarget is DropTargetList)
                postParams.Add("dropTargetList", dropTarget);
            else
                postParams.Add("dropTargetItem", dropTarget);

            // Passes false as the last POST argument, as the other dictionary posts in this folder
            // do, and does not send the request here.
            TormeraServerBaseAPI baseApi = TormeraServerBaseAPI.POST(FUNCTIONALITY, "draganddrop/drop/", postParams, false);
            return new DragAndDropAPI(baseApi);
        }
    }
}
