// Stands in for jabber-net (XMPP client library), which no package registry serves:
// jabber.protocol.client.PresenceType (only the value the callers send).
namespace jabber.protocol.client
{
    public enum PresenceType
    {
        /// <summary>Sent as a presence stanza without a type attribute.</summary>
        available
    }
}
