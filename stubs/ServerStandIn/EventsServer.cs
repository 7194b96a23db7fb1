// Stand-in for the product's XMPP events server on loopback (RFC 6120, plain TCP, no TLS): a client logs
// in with SASL PLAIN (user = local part of the JID from session/new, password = the session id), binds
// its resource and sends presence; PostEvents then pushes <message/>s whose body is an EventList
// {session, sequenceNumber, events} to that user's connections.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
    public partial class StandInServer
    {
        const string StreamNs = "http://etherx.jabber.org/streams", Sasl = "urn:ietf:params:xml:ns:xmpp-sasl", Bind = "urn:ietf:params:xml:ns:xmpp-bind";

        class XmppClient
        {
            public string User, Session, Jid;
            public int Sequence;
            public Stream Net;
        }

        TcpListener xmpp;
        readonly List<XmppClient> xmppClients = new List<XmppClient>();

        /// <summary>Starts the events server on 127.0.0.1:port.</summary>
        public void StartEvents(int port)
        {
            xmpp = new TcpListener(IPAddress.Loopback, port);
            xmpp.Start();
            new Thread(() =>
            {
                while (xmpp != null)
                {
                    try { var tcp = xmpp.AcceptTcpClient(); new Thread(() => ServeXmpp(tcp)) { IsBackground = true }.Start(); }
                    catch (Exception) { }
                }
            }) { IsBackground = true }.Start();
        }

        public void StopEvents()
        {
            var l = xmpp;
            xmpp = null;
            if (l != null) l.Stop();
            lock (xmppClients) foreach (var c in xmppClients) c.Net.Close();
        }

        /// <summary>
        /// Sends the events (jData.events objects with "$type") in one message to every connection of
        /// the user that sent presence; the sequence number counts up per connection. Gives the number
        /// of connections reached.
        /// </summary>
        public int PostEvents(string user, params JObject[] events)
        {
            List<XmppClient> targets;
            lock (xmppClients) targets = xmppClients.Where(c => c.User == user).ToList();
            foreach (var c in targets) Post(c, events);
            return targets.Count;
        }

        /// <summary>The user's connections that sent presence, so receive events.</summary>
        public int EventsListeners(string user)
        {
            lock (xmppClients) return xmppClients.Count(c => c.User == user);
        }

        static void Post(XmppClient c, params JObject[] events)
        {
            var list = J(null, "session", c.Session, "sequenceNumber", Interlocked.Increment(ref c.Sequence), "events", A(events));
            try { Send(c.Net, new XElement("message", new XAttribute("from", "events@127.0.0.1"), new XAttribute("to", c.Jid), new XElement("body", list.ToString()))); }
            catch (Exception) { }
        }

        void ServeXmpp(TcpClient tcp)
        {
            var c = new XmppClient { Net = tcp.GetStream() };
            try
            {
                var r = OpenXmpp(c.Net, new XElement(XName.Get("mechanisms", Sasl), new XElement(XName.Get("mechanism", Sasl), "PLAIN")));
                var auth = NextXmpp(r);
                string[] plain = auth == null ? new string[0] : Encoding.UTF8.GetString(Convert.FromBase64String(auth.Value)).Split('\0');
                JObject s = null;
                bool ok = plain.Length == 3;
                if (ok) lock (sync) ok = sessions.TryGetValue(plain[2], out s) && (plain[1] == (string)s["username"] || plain[1] == "anon-" + plain[2].Substring(0, 8));
                if (!ok)
                {
                    Send(c.Net, new XElement(XName.Get("failure", Sasl), new XElement(XName.Get("not-authorized", Sasl))));
                    return;
                }
                c.User = plain[1];
                c.Session = plain[2];
                Send(c.Net, new XElement(XName.Get("success", Sasl)));
                r = OpenXmpp(c.Net, new XElement(XName.Get("bind", Bind)));
                XElement stanza;
                while ((stanza = NextXmpp(r)) != null)
                {
                    if (stanza.Name.LocalName == "iq")
                    {
                        var bind = stanza.Element(XName.Get("bind", Bind));
                        c.Jid = c.User + "@127.0.0.1/" + (bind == null ? null : (string)bind.Element(XName.Get("resource", Bind)));
                        Send(c.Net, new XElement("iq", new XAttribute("type", "result"), new XAttribute("id", (string)stanza.Attribute("id") ?? ""),
                            bind == null ? null : new XElement(XName.Get("bind", Bind), new XElement(XName.Get("jid", Bind), c.Jid))));
                    }
                    else if (stanza.Name.LocalName == "presence" && c.Jid != null)
                        lock (xmppClients) if (!xmppClients.Contains(c)) xmppClients.Add(c);
                }
                Send(c.Net, "</stream:stream>");
            }
            catch (Exception) { }
            finally
            {
                lock (xmppClients) xmppClients.Remove(c);
                tcp.Close();
            }
        }

        /// <summary>Reads the client's stream header and answers with ours and the given feature.</summary>
        static XmlReader OpenXmpp(Stream net, XElement feature)
        {
            var r = XmlReader.Create(net, new XmlReaderSettings { IgnoreWhitespace = true, CloseInput = false });
            r.MoveToContent();
            if (r.LocalName != "stream" || r.NamespaceURI != StreamNs) throw new XmlException("not an XMPP stream");
            Send(net, "<?xml version='1.0'?><stream:stream xmlns='jabber:client' xmlns:stream='" + StreamNs + "' id='" + Guid.NewGuid().ToString("N") +
                "' from='" + SecurityElement.Escape(r.GetAttribute("to")) + "' version='1.0'><stream:features>" + feature.ToString(SaveOptions.DisableFormatting) + "</stream:features>");
            return r;
        }

        /// <summary>The next top-level stanza, or null when the client ends the stream.</summary>
        static XElement NextXmpp(XmlReader r)
        {
            do
            {
                if (!r.Read() || r.NodeType == XmlNodeType.EndElement) return null;
            }
            while (r.NodeType != XmlNodeType.Element);
            using (var sub = r.ReadSubtree()) return XElement.Load(sub);
        }

        static void Send(Stream net, object xml)
        {
            var bytes = Encoding.UTF8.GetBytes(xml is XElement ? ((XElement)xml).ToString(SaveOptions.DisableFormatting) : (string)xml);
            lock (net)
            {
                net.Write(bytes, 0, bytes.Length);
                net.Flush();
            }
        }
    }
}
