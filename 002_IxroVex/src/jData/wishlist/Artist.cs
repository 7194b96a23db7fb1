/*
 * A wished artist as a list entry, whose FulfillmentState tells how far a client has fulfilled it.
 */
namespace jData.wishlist
{
    /// <summary>
    /// A wished artist.
    /// </summary>
    public class Artist : ListItem
    {
        public string artistUID;
        public string artist;
        public double importance;
        public string coverUrl;
        public string clientState;
        public FulfillmentState fulfillmentState;
    }
}
