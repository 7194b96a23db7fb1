using System.Collections.Generic;

namespace jData
{
    /// <summary>
    /// One entry of a server list. Subclasses carry the entry's content; the JSON type tag
    /// decides which one arrives.
    /// </summary>
    public class ListItem
    {
        public int itemID;
        public int groupID;
        public string navigationURL;
        public bool isDragSource;
        public List<string> dropTargetForTypes;
        /// <summary>1 marks a favorite.</summary>
        public int isFavorite;
    }
}
