// Stands in for jabber-net (XMPP client library), which no package registry serves:
// jabber.protocol.URI, the XML namespaces of the XMPP stream (RFC 6120).
namespace jabber.protocol
{
    internal static class URI
    {
        public const string CLIENT = "jabber:client";
        public const string STREAM = "http://etherx.jabber.org/streams";
        public const string TLS = "urn:ietf:params:xml:ns:xmpp-tls";
        public const string SASL = "urn:ietf:params:xml:ns:xmpp-sasl";
        public const string BIND = "urn:ietf:params:xml:ns:xmpp-bind";
        public const string SESSION = "urn:ietf:params:xml:ns:xmpp-session";
    }
}
