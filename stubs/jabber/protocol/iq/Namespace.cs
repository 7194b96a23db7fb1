// Stands in for jabber-net (XMPP client library), which no package registry serves:
// the namespace jabber.protocol.iq. Callers import it but use none of its types, so it holds
// only this marker, which makes the namespace exist.
namespace jabber.protocol.iq
{
    internal static class Namespace
    {
    }
}
