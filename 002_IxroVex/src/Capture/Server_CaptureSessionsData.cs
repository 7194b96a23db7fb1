/*
 * Container for the method list, the site list and a disclaimer, all created empty by the
 * constructor and field initializer.
 */
namespace Capture
{
    using ManagedInterfaces;

    using BelsaTra.Utils;
    using System.Collections.Generic;

    public class Server_CaptureSessionsData
    {
        public Server_CaptureSessionsData()
        {
            Server_Methods = new List<Server_CaptureMethodData>();
            Server_Sites = new List<Server_CaptureSiteData>();
        }

        public List<Server_CaptureMethodData> Server_Methods { get; private set; }

        public List<Server_CaptureSiteData> Server_Sites { get; private set; }

        public SiteHintsDisclaimer Server_Disclaimer = new SiteHintsDisclaimer();
    }
}
