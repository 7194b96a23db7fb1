// Stands in for jabber-net (XMPP client library), which no package registry serves:
// jabber.client.MessageHandler, the handler type of JabberClient.OnMessage.
namespace jabber.client
{
    public delegate void MessageHandler(object sender, jabber.protocol.client.Message msg);
}
