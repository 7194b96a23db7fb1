using System.Collections.Generic;

namespace jData.wishlist
{
    /// <summary>
    /// The user's clients.
    /// </summary>
    public class ClientResultSet
    {
        public List<ClientForDisplay> data;
    }
}
