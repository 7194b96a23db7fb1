using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using IxroVex.TormeraEvents;
using jData.events;
using jData.events.List;
using Newtonsoft.Json.Linq;
using ServerStandIn;
using Xunit;

namespace VelraTix.Tests.Events
{
    public class EventsTests
    {
        /// <summary>
        /// Binding port 0 lets the OS choose a free loopback port. The listener is stopped before
        /// the port is returned, so the caller can bind it afresh.
        /// </summary>
        internal static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        [Fact]
        public void PostedEventReachesListenerOverXmpp()
        {
            var server = new StandInServer();
            int port = FreePort(), xmppPort = FreePort();
            server.Start(port);
            server.StartEvents(xmppPort);
            try
            {
                // The reply's session_id and jid are what the handler and the XMPP login below are
                // keyed on.
                var session = JObject.Parse(new WebClient().UploadString(server.BaseUrl + "session/new", "{\"user_uuid\":\"u1\",\"machine_uuid\":\"m1\"}"));
                string sid = (string)session["session_id"], jid = (string)session["jid"];

                var handler = new MessageNotificationsHandler { TormeraSessionId = sid };
                TormeraAPIEventBase received = null;
                var arrived = new ManualResetEvent(false);
                // The listener matches the functionality "wishlist" and resource "wishlists" that
                // the posted RefreshList carries.
                handler.AddMessageListener("wishlist", "wishlists", e => { received = e; arrived.Set(); });
                XmppConnection.XmppEncryption = false;
                var connection = new TormeraEventsConnection(handler.MessagesListener);
                Assert.True(connection.Login(LoginData.build(jid, sid, "127.0.0.1:" + xmppPort)));

                // "$type" names the concrete class, so the event is read back as a RefreshList;
                // revision 4 is checked once it arrives.
                var refresh = JObject.Parse("{\"$type\":\"jData.events.List.RefreshList\",\"functionality\":\"wishlist\",\"resource\":\"wishlists\",\"revision\":4}");
                for (int i = 0; i < 50 && server.PostEvents(jid.Substring(0, jid.IndexOf('@')), refresh) == 0; i++)
                    Thread.Sleep(100);
                Assert.True(arrived.WaitOne(5000));
                Assert.Equal(4, Assert.IsType<RefreshList>(received).revision);
                connection.Logout();
                Assert.False(connection.IsLoggedIn());
            }
            finally
            {
                server.StopEvents();
                server.Stop();
            }
        }

        [Fact]
        public void SequenceGapIsReportedOnce()
        {
            var handler = new MessageNotificationsHandler { TormeraSessionId = "s1" };
            int gaps = 0, events = 0;
            handler.OnEventsSequenceNumberMismatch = () => gaps++;
            handler.AddMessageListener("userdata", null, e => events++);
            Func<int, string> message = n => "{\"session\":\"s1\",\"sequenceNumber\":" + n +
                ",\"events\":[{\"$type\":\"jData.events.Sync.ChangedCollection\",\"functionality\":\"userdata\",\"collection\":\"anywhere\"}]}";
            // Numbers 1 and 2 follow on, so no gap is reported.
            handler.MessagesListener("events@host", message(1));
            handler.MessagesListener("events@host", message(2));
            Assert.Equal(0, gaps);
            // Jumping from 2 to 5 skips 3 and 4, which is one gap. Then 6 follows 5, and the count
            // stays 1, while all four messages still reach the listener.
            handler.MessagesListener("events@host", message(5));
            handler.MessagesListener("events@host", message(6));
            Assert.Equal(1, gaps);
            Assert.Equal(4, events);
            // A message for another session is dropped whole: its jump to 9 reports no gap, and
            // its event is not counted.
            handler.MessagesListener("events@host", message(9).Replace("\"s1\"", "\"other\""));
            Assert.Equal(1, gaps);
            Assert.Equal(4, events);
        }
    }
}
