// Stands in for jabber-net (XMPP client library), which no package registry serves:
// jabber.protocol.client.IQ. Callers only name the type (IqCB's argument); this client sends its
// own IQs (resource bind, session) as XML and hands no IQ to callers.
namespace jabber.protocol.client
{
    public class IQ
    {
    }
}
