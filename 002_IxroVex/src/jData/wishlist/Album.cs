namespace jData.wishlist
{
    /// <summary>
    /// A wished album of an artist.
    /// </summary>
    public class Album : ListItem
    {
        public string albumUID;
        public string name;
        public string albumArtist;
        public string year;
        public double importance;
        public string coverUrl;
        public string clientState;
        public FulfillmentState fulfillmentState;
    }
}
