/*
 * Holds at most one XMPP connection. Login builds a fresh connection from LoginData and attaches
 * the message listener only after the login succeeds. Logout detaches the listener, logs out and
 * drops the connection. IsLoggedIn gates both the logout steps and getJID, which otherwise returns
 * an empty string.
 */
using System;
using System.Timers;
using jData.events;
using jabber.connection;
using jabber.protocol.client;
using ManagedInterfaces;

namespace IxroVex.TormeraEvents
{
    // This connects to Jabber server for Tormera-Events
    internal class TormeraEventsConnection
    {
        private readonly MessageListener messageListener;
        private XmppConnection xmppConnection;

        public TormeraEventsConnection(MessageListener messageListener)
        {
            this.messageListener = messageListener;
            xmppConnection = null;
        }

        public String getJID()
        {
            if (IsLoggedIn())
            {
                return xmppConnection.FullJid;
            }
            return "";
        }


        public bool Login(LoginData loginData)
        {
            // Any earlier connection object is replaced here without a logout, which is why the
            // facade's Connect calls Logout first.
            xmppConnection = new XmppConnection(loginData.server, 0, loginData.hostName);
            bool success = xmppConnection.Login(loginData.username, loginData.password, loginData.resource, 0);
            if (success)
            {
                BelsaTra.Utils.Logger.Instance()
                    .WriteLog(BelsaTra.Utils.LogLevels.logDEBUG,
                              String.Format("TormeraEvents - login ok: {0} => jid=[{1}]", loginData, xmppConnection.FullJid));
                // A failed connection stays stored, without the listener, until Logout clears it.
                xmppConnection.messagesEvent += messageListener;
                return success;
            }
            BelsaTra.Utils.Logger.Instance()
                .WriteLog(BelsaTra.Utils.LogLevels.logError, "TormeraEvents - login failed for: " + loginData);
            return success;
        }

        public bool IsLoggedIn()
        {
            return (xmppConnection != null) && xmppConnection.IsLoggedIn;
        }

        public void Logout()
        {
            if (IsLoggedIn())
            {
                BelsaTra.Utils.Logger.Instance()
                    .WriteLog(BelsaTra.Utils.LogLevels.logDEBUG,
                              "TormeraEvents - logging out: jid=" + xmppConnection.FullJid);
                xmppConnection.messagesEvent -= messageListener;
                xmppConnection.Logout();
            }
            // Cleared even when not logged in, which drops a connection left behind by a failed
            // Login.
            xmppConnection = null;
        }
    }
}
