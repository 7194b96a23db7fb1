// Stands in for jabber-net (XMPP client library), which no package registry serves:
// jabber.protocol.client.Message, a received <message/> stanza.
using System.Xml.Linq;

namespace jabber.protocol.client
{
    public class Message
    {
        internal Message(XElement stanza)
        {
            string from = (string)stanza.Attribute("from");
            From = from == null ? null : new JID(from);
            Body = (string)stanza.Element(stanza.Name.Namespace + "body");
        }

        /// <summary>The sender; null when the stanza has no from attribute.</summary>
        public JID From { get; private set; }

        /// <summary>Text of the &lt;body/&gt; child; null when there is none.</summary>
        public string Body { get; private set; }
    }
}
