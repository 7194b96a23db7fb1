// Stands in for jabber-net (XMPP client library), which no package registry serves:
// the namespace jabber.protocol.x. Callers import it but use none of its types, so it holds
// only this marker, which makes the namespace exist.
namespace jabber.protocol.x
{
    internal static class Namespace
    {
    }
}
