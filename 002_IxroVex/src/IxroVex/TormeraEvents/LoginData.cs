// This class parses the Tormera-Events config fields into Tormera-Events login parameters

using System;
using BelsaTra.Utils;

namespace IxroVex.TormeraEvents
{
    /// <summary>
    /// Turns a full JID of the form user@server/resource, a session ID and an optional network host
    /// into an immutable set of login parameters. The private constructor leaves build as the only
    /// way to create one. build logs and returns null when the JID or session ID is empty, or when
    /// the JID lacks an '@' or a later '/'. The session ID becomes the password, and the host falls
    /// back to the server part when no network host is given. Equals compares all five fields,
    /// which lets a caller tell whether a new login matches the current one.
    /// </summary>
    internal class LoginData
    {
        public readonly string server;
        public readonly string username;
        public readonly string password;
        public readonly string resource;
        public readonly string hostName;


        /// <summary>
        /// Trace for "u@s/r": atPoint is 1 and slashPoint is 3, giving username "u", server "s" and
        /// resource "r".
        /// </summary>
        public static LoginData build(string fullJid, string sessionId, string configNetworkHost)
        {
            if (String.IsNullOrEmpty(fullJid))
            {
                BelsaTra.Utils.Logger.Instance().WriteLog(LogLevels.logError, "TormeraEvents.Login - FJID is missing !");
                return null;
            }

            if (String.IsNullOrEmpty(sessionId))
            {
                BelsaTra.Utils.Logger.Instance().WriteLog(LogLevels.logError, "TormeraEvents.Login - session ID is missing !");
                return null;
            }

            // parse login parts
            string server, username, resource;
            try
            {
                // build login data from FJID
                int atPoint = fullJid.IndexOf('@');
                // The '/' search starts after the '@', so only a slash after the server part ends
                // it. A JID with no '@', or no later '/', yields -1 and a negative Substring
                // length, which throws and lands in the catch below.
                int slashPoint = fullJid.IndexOf('/', atPoint + 1);

                username = fullJid.Substring(0, atPoint);
                server = fullJid.Substring(atPoint + 1, slashPoint - atPoint - 1);
                resource = fullJid.Substring(slashPoint + 1);
            }
            catch (ArgumentOutOfRangeException)
            {
                BelsaTra.Utils.Logger.Instance()
                    .WriteLog(LogLevels.logError, "TormeraEvents.Login - invalid FJID: " + fullJid);
                return null;
            }

            // optional host name parameter, if not given, use the server name
            var hostName = configNetworkHost;
            if (String.IsNullOrEmpty(configNetworkHost))
            {
                hostName = server;
            }
            return new LoginData(server, username, sessionId, resource, hostName);
        }

        private LoginData(string server, string username, string password, string resource, string hostName)
        {
            this.server = server;
            this.username = username;
            this.password = password;
            this.resource = resource;
            this.hostName = hostName;
        }

        public override string ToString()
        {
            return string.Format("LoginData[{0}@{1}/{2} - host={3}]", username, server, resource, hostName);
        }

        public override bool Equals(object obj)
        {
            if (obj != null && obj is LoginData)
            {
                LoginData other = (LoginData) obj;
                return username.Equals(other.username) && password.Equals(other.password) &&
                       resource.Equals(other.resource) && server.Equals(other.server) && hostName.Equals(other.hostName);
            }
            else
                return false;
        }
    }
}
