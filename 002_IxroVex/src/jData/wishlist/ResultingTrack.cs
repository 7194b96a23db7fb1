namespace jData.wishlist
{
    /// <summary>
    /// A track a wish resulted in.
    /// </summary>
    public class ResultingTrack : ListItem
    {
        public string trackUID;
        public string artist;
        public string title;
        public string trackNr;
        public string clientState;
        public FulfillmentState fulfillmentState;
    }
}
