namespace IxroVex.AutoRipContext
{
    /// <summary>
    /// A filter the server offers with a station list (e.g. for mass recording).
    /// </summary>
    public class ServerSide_Filter
    {
        public ServerSide_Filter(jData.broadcast.radio.Filter filter)
        {
            Name = filter.name;
            Description = filter.description;
            Tooltip = filter.tooltip;
            IsActive = filter.isActive;
        }

        public string Name { get; private set; }
        public string Description { get; private set; }
        public string Tooltip { get; private set; }
        public bool IsActive { get; set; }
    }
}
