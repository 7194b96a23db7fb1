namespace jData.events
{
    /// <summary>
    /// An event the server pushes; listeners register for functionality::resource.
    /// </summary>
    public class TormeraAPIEventBase
    {
        public string functionality;
        public string resource;
    }
}
