/*
 * A wished compilation as a list entry; unlike the media Compilation it has no year or tracks
 * link, but a fulfillment state.
 */
namespace jData.wishlist
{
    /// <summary>
    /// A wished compilation.
    /// </summary>
    public class Compilation : ListItem
    {
        public string compilationUID;
        public string compilation;
        public double importance;
        public string coverUrl;
        public string clientState;
        public FulfillmentState fulfillmentState;
    }
}
