// Stands in for jabber-net (XMPP client library), which no package registry serves:
// jabber.JID, an XMPP address user@server/resource.
namespace jabber
{
    public class JID
    {
        private readonly string jid;

        internal JID(string jid)
        {
            this.jid = jid;
        }

        /// <summary>The address without its resource: user@server.</summary>
        public string Bare
        {
            get
            {
                int slash = jid.IndexOf('/');
                return slash < 0 ? jid : jid.Substring(0, slash);
            }
        }
    }
}
