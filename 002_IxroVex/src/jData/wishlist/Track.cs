/*
 * A wished track as a list entry; ResultingTrack has the same fields, with trackNr in place of
 * importance.
 */
namespace jData.wishlist
{
    /// <summary>
    /// A wished track.
    /// </summary>
    public class Track : ListItem
    {
        public string trackUID;
        public string artist;
        public string title;
        public double importance;
        public string clientState;
        public FulfillmentState fulfillmentState;
    }
}
