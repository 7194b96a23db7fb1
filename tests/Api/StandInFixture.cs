using System;
using BelsaTra.BaseServicesNet;
using IxroVex.TormeraEvents;
using IxroVex.TormeraServerAPI;
using ServerStandIn;
using TormeraConfig;

namespace VelraTix.Tests.Api
{
    /// <summary>
    /// One server stand-in on a free loopback port for the API tests; the API server address is the
    /// one its discovery answers (127.0.0.1:PORT).
    /// </summary>
    public class StandInFixture : IDisposable
    {
        public StandInServer Server { get; } = new StandInServer();

        bool eventsStarted;

        public StandInFixture()
        {
            Server.Start(Events.EventsTests.FreePort(), "alice", "secret1");
            TormeraServerBaseAPI.ServerAddress = new Uri(Server.BaseUrl).Authority;
        }

        /// <summary>
        /// Starts the events stand-in once and the process's one events facade pointed at it.
        /// </summary>
        public void StartEvents()
        {
            if (eventsStarted)
                return;
            int port = Events.EventsTests.FreePort();
            Server.StartEvents(port);
            new CommonConfig();
            Config.Instance.Set(CommonConfig.key_EventsNetworkHost, "127.0.0.1:" + port);
            Config.Instance.Set(CommonConfig.key_XmppEncriptionEnabled, false);
            TormeraEventsFacade.InitInstance(new CommonConfig(), false);
            eventsStarted = true;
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

        /// <summary>
        /// Signs in anonymously with the events facade logged in to that session, once the events stand-in hears it.
        /// </summary>
        public NewSessionResponseData NewEventsSession()
        {
            StartEvents();
            NewSessionResponseData session = NewAnonymousSession();
            Xunit.Assert.True(TormeraEventsFacade.Instance.Login(session.jid, session.session_id));
            string user = session.jid.Substring(0, session.jid.IndexOf('@'));
            for (int i = 0; i < 250 && Server.EventsListeners(user) == 0; i++)
                System.Threading.Thread.Sleep(20);
            return session;
        }

        public void Dispose()
        {
            Server.StopEvents();
            Server.Stop();
        }
    }
}
