// Stand-in for the Anywhere distribution server (AnywhereConfig's DistributionServerURL, here
// /ShareHub/DistributionServlet): a device announces the transfer it is about to fetch from a sharing
// program (POST connectionid=X); the program asks about each transfer a device requests from it
// (GET ?connectionid=X) and hears "true" once for an announced one, "false" otherwise.
using System.Collections.Generic;

namespace ServerStandIn
{
    public partial class StandInServer
    {
        readonly HashSet<string> announcedTransfers = new HashSet<string>();

        string Distribution(Req q)
        {
            string id = q.P("connectionid") ?? string.Empty;
            if (q.Method == "POST")
                return announcedTransfers.Add(id) ? "true" : "false";
            return announcedTransfers.Remove(id) ? "true" : "false";
        }
    }
}
