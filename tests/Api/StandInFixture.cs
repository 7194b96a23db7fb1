using System;
using System.Net;
using System.Net.Sockets;
using IxroVex.TormeraServerAPI;
using ServerStandIn;

namespace VelraTix.Tests.Api
{
    /// <summary>
    /// One server stand-in on a free loopback port for the API tests; the API server address is the
    /// one its discovery answers (127.0.0.1:PORT).
    /// </summary>
    public class StandInFixture : IDisposable
    {
        public StandInServer Server { get; } = new StandInServer();

        public StandInFixture()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Server.Start(port, "alice", "secret1");
            TormeraServerBaseAPI.ServerAddress = new Uri(Server.BaseUrl).Authority;
        }

        /// <summary>
        /// Signs in anonymously and makes the session the current one.
        /// </summary>
        public NewSessionResponseData NewAnonymousSession()
        {
            SessionAPI.InitSessionResponseType result = SessionAPI.InitSessionResponseType.UnknownError;
            TormeraServerBaseAPI.TormeraSessionID = string.Empty;
            NewSessionResponseData session = SessionAPI.createSession(new SessionRequestData { user_uuid = "anon-uuid", username = "anon-uuid", password = "hash" }, ref result);
            TormeraServerBaseAPI.TormeraSessionID = session.session_id;
            return session;
        }

        public void Dispose()
        {
            Server.Stop();
        }
    }
}
