namespace jData.wishlist
{
    /// <summary>
    /// A client and its fulfillment of a wishlist.
    /// </summary>
    public class ClientForDisplay
    {
        public string clientUID;
        /// <summary>True for the client asking.</summary>
        public bool self;
        public FulfillmentState fulfillmentState;
        public FulfillmentJob fulfillmentJob;
    }
}
