// Stands in for jabber-net (XMPP client library), which no package registry serves:
// jabber.connection.IqCB, the callback type for an IQ reply.
using jabber.protocol.client;

namespace jabber.connection
{
    public delegate void IqCB(object sender, IQ iq, object data);
}
