namespace jData.broadcast
{
    /// <summary>
    /// A navigable text entry of a broadcast list (also a breadcrumb).
    /// </summary>
    public class Label : ListItem
    {
        public string text;
        public string logo;
        public int w;
        public int h;
        public int count;
        public string customStyle;
        /// <summary>Null when the label cannot be pinned; non-zero when pinned.</summary>
        public int? isPinned;
        public int? isPinnable;
        public string navigationTargetType;
    }
}
