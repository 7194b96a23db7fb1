using System;
using System.Windows;
using Microsoft.Win32;
using System.Windows.Controls;
using jabber.client;
using jabber.connection;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using log4net;

namespace IxroVex.TormeraEvents
{
    /// <summary>
    /// This class wrappers the jabber connection in something simpler to use.
    /// It assumes the way the server is setup.  Each instance connects to a single server.
    /// </summary>
    class XmppConnection
    {
        /// <summary>
        /// Created once per instance in the constructor and used by every member, so one instance
        /// serves one server and one account at a time.
        /// </summary>
        private JabberClient jClient;
        /// <summary>
        /// Read only in the constructor, so changing it affects connections created afterwards, not
        /// existing ones.
        /// </summary>
        public static bool XmppEncryption = true;

        /// <summary>
        /// Raised with the sender's bare JID and the message body for every message the client
        /// receives.
        /// </summary>
        public event MessageListener messagesEvent;

        /// <summary>
        /// A networkHost that is empty or equal to server is ignored, and a serverPort of zero or
        /// less leaves the client's default port.
        /// </summary>
        public XmppConnection(string server, int serverPort, string networkHost)
        {
            jClient = new JabberClient();

            // Set the logon information.
            jClient.Server = server;
            // The network host is only set when it differs from the server name, so the client
            // connects to that host while still using server as the domain.
            if (string.IsNullOrEmpty(networkHost) == false && networkHost.Equals(server) == false)
            {
                jClient.NetworkHost = networkHost;
            }

            if (serverPort > 0)
            {
                jClient.Port = serverPort;
            }
            // Login runs automatically on connect, while presence and roster are not requested
            // here, so Login sends presence itself.
            jClient.AutoLogin     = true;
            jClient.AutoPresence  = false;
            jClient.AutoRoster    = false;
            jClient.AutoReconnect = -1;
      
            // With encryption off, compression, TLS, SASL and SSL are all disabled and the
            // password is sent as plaintext auth.
            if (XmppEncryption == false)
            {
                jClient.AutoStartCompression = false;
                jClient.AutoStartTLS         = false;
                jClient.PlaintextAuth        = true;
                jClient.RequiresSASL         = false;
                jClient.SSL                  = false;
            }
            // Accepts a certificate only when it validated with no policy errors, as the handler
            // below returns.
            jClient.OnInvalidCertificate += new RemoteCertificateValidationCallback(jClient_OnInvalidCertificate);
            jClient.OnMessage            += new jabber.client.MessageHandler(MyMessageHandler);

            double l = jClient.KeepAlive;

            // Overrides the client's default keep-alive setting for every connection.
            jClient.KeepAlive = 500;
        }

		/// <summary>
        /// Whenever the jabber client reports a certificate, it is only accepted
        /// if it validated without errors.
        /// </summary>
        private static bool jClient_OnInvalidCertificate(Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

		/// <summary>
        /// Old-style login, without a priority.
        /// </summary>
        public virtual bool Login(string userName, string password, string resource)
        {
            // Priority 0 is used for presence when the caller gives none.
            return Login(userName, password, resource, 0);
        }

		/// <summary>
        /// Login with the jabber client.
        /// </summary>
        public virtual bool Login(string userName, string password, string resource, int priority)
        {
            // Assign user and password.
            jClient.User     = userName;
            // Credentials and resource must be set before Connect, because AutoLogin uses them
            // during the connect.
            jClient.Password = password;
            jClient.Resource = resource;
            // The listener is created before Connect so it cannot miss the completion, and
            // disposing it ends the wait.
            using (SynchronizationListener handler = new JabberClientSyncListener(jClient))
            {
                jClient.Connect();
                // Blocks the calling thread, which may be the UI thread, until the connect and
                // authentication attempt completes.
                handler.WaitOperation(); // UI Wait here until Connected and Authenticated
            }
            // Presence is sent only on successful authentication, so a failed login announces
            // nothing.
            if (jClient.IsAuthenticated)
            {
                jClient.Presence(jabber.protocol.client.PresenceType.available, "online", null, priority);
            }
            
            // False means the connect or authentication failed, and no exception is thrown for
            // that.
            return this.IsLoggedIn;
        }

        public virtual bool AnonymousLogin(string resource, int priority)
        {
            // Null user and password make the same login path try an anonymous login.
            return Login(null, null, resource, priority);
        }

        public virtual void Logout()
        {
            // Nothing is done when not authenticated, so calling Logout twice is harmless.
            if (jClient.IsAuthenticated)
            {
                // Handle some network errors that produces exceptions that we're not handling at the moment

                using (SynchronizationListener handler = new JabberClientSyncListener(jClient))
                {
                    //handle if logout fails
                    try
                    {
                        // Close and the wait are both inside the try, so a network exception
                        // during shutdown is logged at debug level and swallowed.
                        jClient.Close();
                        handler.WaitOperation(); // UI Wait here
                    }
                    catch (Exception ex)
                    {
                        LogManager.GetLogger("jabber").Debug("EXCEPTION in XmppConnection: " + ex.Message);
                    }
                }
            }
        }

        public bool IsLoggedIn
        {
            get
            {
                return jClient.IsAuthenticated;
            }
        }

        public string Username
        {
            get
            {
                return jClient.User;
            }
        }

        public string BareJid
        {
            get
            {
                // With a null user this yields "@" followed by the server name, not an empty
                // string.
                return jClient.User + "@" + jClient.Server;
            }
        }

        public string FullJid
        {
            get
            {
                return jClient.User + "@" + jClient.Server + "/" + jClient.Resource;
            }
        }

        private void MyMessageHandler(object sender, jabber.protocol.client.Message message)
        {
            // Messages that arrive while nothing is subscribed are dropped.
            if (messagesEvent != null)
                messagesEvent(message.From.Bare, message.Body);
        }
    }
}
