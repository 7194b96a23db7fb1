// Stands in for jabber-net (XMPP client library), which no package registry serves:
// jabber.client.JabberClient, a small XMPP client over TCP (RFC 6120): stream open, STARTTLS or
// SSL when asked for, SASL PLAIN, resource bind, presence, and received <message/> stanzas.
using System;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using bedrock;
using jabber.protocol;
using jabber.protocol.client;

namespace jabber.client
{
    /// <summary>
    /// Connect runs on a background thread: it connects, logs in, raises OnAuthenticate and then
    /// raises OnMessage for every message until the stream ends (OnDisconnect). A failure raises
    /// OnError, then OnDisconnect. Events are raised on that thread.
    /// </summary>
    public class JabberClient
    {
        private static readonly XNamespace Client = URI.CLIENT, Stream = URI.STREAM, Tls = URI.TLS,
            Sasl = URI.SASL, Bind = URI.BIND, Session = URI.SESSION;

        private readonly object writeLock = new object();
        private TcpClient tcp;
        private Stream stream;
        private XmlReader reader;
        private Timer keepAliveTimer;
        private volatile bool closing;

        /// <summary>The XMPP domain (the "to" of the stream).</summary>
        public string Server { get; set; }
        /// <summary>Host to connect to when it differs from Server; "host:port" gives the port too.</summary>
        public string NetworkHost { get; set; }
        public int Port { get; set; } = 5222;
        public string User { get; set; }
        public string Password { get; set; }
        public string Resource { get; set; }

        /// <summary>Log in as soon as the stream is open.</summary>
        public bool AutoLogin { get; set; } = true;
        /// <summary>Send presence (available) right after the login.</summary>
        public bool AutoPresence { get; set; } = true;
        /// <summary>Stored only: this client never asks for the roster.</summary>
        public bool AutoRoster { get; set; } = true;
        /// <summary>Stored only: this client never compresses the stream.</summary>
        public bool AutoStartCompression { get; set; } = true;
        /// <summary>Start TLS when the server offers it.</summary>
        public bool AutoStartTLS { get; set; } = true;
        /// <summary>Allow SASL PLAIN on a connection that is not encrypted.</summary>
        public bool PlaintextAuth { get; set; }
        /// <summary>Stored only: SASL is the only login this client knows.</summary>
        public bool RequiresSASL { get; set; } = true;
        /// <summary>TLS from the first byte (no STARTTLS).</summary>
        public bool SSL { get; set; }
        /// <summary>Stored only: this client never reconnects (callers set -1, off).</summary>
        public float AutoReconnect { get; set; } = 30;
        /// <summary>Seconds between keep-alive spaces once logged in; 0 or less sends none.</summary>
        public float KeepAlive { get; set; } = 20;

        public bool IsAuthenticated { get; private set; }

        /// <summary>Asked whether to accept a server certificate that did not validate.</summary>
        public event RemoteCertificateValidationCallback OnInvalidCertificate;
        public event MessageHandler OnMessage;
        public event ExceptionHandler OnError;
        public event ObjectHandler OnAuthenticate;
        public event ObjectHandler OnDisconnect;

        public void Connect()
        {
            closing = false;
            new Thread(Run) { IsBackground = true, Name = "JabberClient" }.Start();
        }

        /// <summary>Ends the stream and the connection; OnDisconnect follows.</summary>
        public void Close()
        {
            closing = true;
            try
            {
                if (stream != null)
                    Write("</stream:stream>");
            }
            finally
            {
                if (tcp != null)
                    tcp.Close();
            }
        }

        /// <summary>Sends a presence stanza; a null status or show is left out.</summary>
        public void Presence(PresenceType type, string status, string show, int priority)
        {
            var presence = new XElement("presence",
                show == null ? null : new XElement("show", show),
                status == null ? null : new XElement("status", status),
                new XElement("priority", priority));
            Write(presence.ToString(SaveOptions.DisableFormatting));
        }

        private void Run()
        {
            try
            {
                tcp = new TcpClient();
                // A network host written "host:port" also names the port (callers can only set a host).
                string host = string.IsNullOrEmpty(NetworkHost) ? Server : NetworkHost;
                int colon = host.LastIndexOf(':'), port;
                if (colon > 0 && int.TryParse(host.Substring(colon + 1), out port))
                    host = host.Substring(0, colon);
                else
                    port = Port;
                tcp.Connect(host, port);
                stream = tcp.GetStream();
                if (SSL)
                    StartTls();
                XElement features = OpenStream();
                if (!SSL && AutoStartTLS && features.Element(Tls + "starttls") != null)
                {
                    Write("<starttls xmlns='" + URI.TLS + "'/>");
                    Expect(Tls + "proceed");
                    StartTls();
                    features = OpenStream();
                }
                if (AutoLogin)
                    Login(features);

                XElement stanza;
                while ((stanza = NextElement()) != null)
                {
                    if (stanza.Name == Client + "message" && OnMessage != null)
                        OnMessage(this, new Message(stanza));
                }
            }
            catch (Exception ex)
            {
                if (!closing && OnError != null)
                    OnError(this, ex);
            }
            finally
            {
                IsAuthenticated = false;
                if (keepAliveTimer != null)
                    keepAliveTimer.Dispose();
                tcp.Close();
                if (OnDisconnect != null)
                    OnDisconnect(this);
            }
        }

        /// <summary>SASL PLAIN, stream restart, resource bind (and session when offered).</summary>
        private void Login(XElement features)
        {
            XElement mechanisms = features.Element(Sasl + "mechanisms");
            if (mechanisms == null || !mechanisms.Elements(Sasl + "mechanism").Any(m => m.Value == "PLAIN"))
                throw new AuthenticationException("The XMPP server offers no SASL PLAIN login");
            if (!(stream is SslStream) && !PlaintextAuth)
                throw new AuthenticationException("Plaintext login on an unencrypted connection is not allowed (PlaintextAuth)");
            string credentials = Convert.ToBase64String(Encoding.UTF8.GetBytes("\0" + User + "\0" + Password));
            Write(new XElement(Sasl + "auth", new XAttribute("mechanism", "PLAIN"), credentials).ToString(SaveOptions.DisableFormatting));
            Expect(Sasl + "success");

            features = OpenStream();
            Write(new XElement("iq", new XAttribute("type", "set"), new XAttribute("id", "bind_1"),
                new XElement(Bind + "bind", new XElement(Bind + "resource", Resource))).ToString(SaveOptions.DisableFormatting));
            ExpectResult();
            if (features.Element(Session + "session") != null)
            {
                Write(new XElement("iq", new XAttribute("type", "set"), new XAttribute("id", "session_1"),
                    new XElement(Session + "session")).ToString(SaveOptions.DisableFormatting));
                ExpectResult();
            }

            IsAuthenticated = true;
            if (KeepAlive > 0)
            {
                int period = (int)(KeepAlive * 1000);
                keepAliveTimer = new Timer(state => { try { Write(" "); } catch (Exception) { } }, null, period, period);
            }
            if (AutoPresence)
                Presence(PresenceType.available, null, null, 0);
            if (OnAuthenticate != null)
                OnAuthenticate(this);
        }

        private void StartTls()
        {
            var ssl = new SslStream(stream, false, (sender, certificate, chain, errors) =>
                errors == SslPolicyErrors.None ||
                (OnInvalidCertificate != null && OnInvalidCertificate(this, certificate, chain, errors)));
            ssl.AuthenticateAsClient(Server);
            stream = ssl;
        }

        /// <summary>Opens a (new) stream and returns the server's stream features.</summary>
        private XElement OpenStream()
        {
            Write("<?xml version='1.0'?><stream:stream xmlns='" + URI.CLIENT + "' xmlns:stream='" + URI.STREAM +
                "' to='" + System.Security.SecurityElement.Escape(Server) + "' version='1.0'>");
            reader = XmlReader.Create(stream, new XmlReaderSettings { IgnoreWhitespace = true, CloseInput = false });
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "stream" || reader.NamespaceURI != URI.STREAM)
                throw new XmlException("The server did not open an XMPP stream");
            return Expect(Stream + "features");
        }

        /// <summary>
        /// The next top-level element of the stream, or null when the server ends the stream. Reads
        /// no further than that element's end, so nothing past it is waited for.
        /// </summary>
        private XElement NextElement()
        {
            do
            {
                if (!reader.Read() || reader.NodeType == XmlNodeType.EndElement)
                    return null;
            }
            while (reader.NodeType != XmlNodeType.Element);
            using (XmlReader subtree = reader.ReadSubtree())
            {
                return XElement.Load(subtree);
            }
        }

        private XElement Expect(XName name)
        {
            XElement element = NextElement();
            if (element == null || element.Name != name)
            {
                string got = element == null ? "the end of the stream" : element.ToString(SaveOptions.DisableFormatting);
                if (name.Namespace == Sasl)
                    throw new AuthenticationException("XMPP login refused: " + got);
                throw new XmlException("XMPP: expected " + name.LocalName + ", got " + got);
            }
            return element;
        }

        private void ExpectResult()
        {
            XElement iq = Expect(Client + "iq");
            if ((string)iq.Attribute("type") != "result")
                throw new XmlException("XMPP: request refused: " + iq.ToString(SaveOptions.DisableFormatting));
        }

        private void Write(string xml)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(xml);
            lock (writeLock)
            {
                stream.Write(bytes, 0, bytes.Length);
                stream.Flush();
            }
        }
    }
}
