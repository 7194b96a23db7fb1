namespace jData.broadcast.radio
{
    /// <summary>
    /// A server-side filter offered with a radio list.
    /// </summary>
    public class Filter
    {
        public string name;
        public string description;
        public string tooltip;
        public bool isActive;
    }
}
