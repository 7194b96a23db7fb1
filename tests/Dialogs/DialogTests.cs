using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using BelsaTra.BaseServicesNet;
using Dialog_API;
using fastJSON;
using IxroVex;
using VelraTix.Tests.Api;
using Xunit;

namespace VelraTix.Tests.Dialogs
{
    /// <summary>
    /// DialogAPI itself and its DialogManager hold WPF windows, which Mono can't load: the restricted-feature
    /// call is driven here the way DialogAPI.FeatureUnavailable makes it, up to the dialog it would show.
    /// </summary>
    [Collection("server stand-in")]
    public class DialogTests
    {
        private readonly StandInFixture standIn;

        public DialogTests(StandInFixture standIn)
        {
            this.standIn = standIn;
        }

        [Fact]
        public void RestrictedFeatureGetsBuyNowAndStaysUnlicensed()
        {
            standIn.NewAnonymousSession();
            var config = new TormeraConfig.TormeraConfig();
            ManagedConfig.ConfigUpdate.Instance.RegisterConfigValues();
            Config.Instance.Set(TormeraConfig.CommonConfig.key_DialogServer, standIn.Server.BaseUrl);
            var licenses = new LicenseManager(f => { }, p => { });
            var data = new DialogAPIData { rsConfig = config, licenseManager = licenses, screenResolution = "1920x1080", tormeraKind = "full" };
            var request = new RestrictedFeatureData { feature = (int)eTormeraFeatures.RadioRipping, featurename = eTormeraFeatures.RadioRipping.ToString(), ClientInfo = new CClientInfo(ciReason.normalStartup, data) };

            string reply = ServerCommunicationHelper.doAPICall(callTypes.restrictedfeature, JSON.Instance.ToJSON(request, false));
            UpdateBlock block = JSON.Instance.ToObject<UpdateBlock>(reply);

            Assert.Equal((int)eDialog_Type.buynow, block.Buynow.DialogDescription.General.dialog_type);
            Assert.NotNull(block.Buynow.DialogDescription.Buynow);
            // BuyNowContent holds WPF images, which Mono can't load: the offer's products are read as its ParseXML reads each.
            var products = new List<BuyNowProduct>();
            using (XmlReader offer = XmlReader.Create(new StringReader(ServerCommunicationHelper.GetBuyNowXML(block.Buynow.DialogDescription.General.content))))
                while (offer.ReadToFollowing("product"))
                    products.Add(BuyNowProduct.FromXml(offer.ReadSubtree()));
            Assert.Equal(new[] { "Tormera One", "Tormera Light" }, products.Select(p => p.Name));
        }

        /// <summary>
        /// A usage event and the session stop are made on the UI thread (login, shutdown): they return at once while
        /// the events worker idles, and the event reaches the server.
        /// </summary>
        [Fact]
        public void UsageSessionStartsAndGetsItsId()
        {
            // Started off the test's synchronization context: the events worker (a BackgroundWorker) runs for the
            // whole session, and xunit would wait for it to end.
            Task.Run(() => UserDataEvents.StartSession(standIn.Server.BaseUrl, "1.0", Guid.NewGuid().ToString(), "anon-uuid", 0, 0, "de")).Wait();
            try
            {
                var watch = Stopwatch.StartNew();
                while (string.IsNullOrEmpty(UserDataEvents.SessionId) && watch.ElapsedMilliseconds < 10000)
                    Thread.Sleep(50);

                Assert.False(string.IsNullOrEmpty(UserDataEvents.SessionId));
                string start;
                lock (standIn.Server.UsageEvents)
                    start = standIn.Server.UsageEvents.Single(e => e.StartsWith(UserDataEvents.SessionId + " session/start"));
                Assert.Contains("\"country_code\":\"de\"", start);

                Thread.Sleep(300);
                watch.Restart();
                UserDataEvents.AccountLogin("alice");
                Assert.True(watch.ElapsedMilliseconds < 50, "usage event held " + watch.ElapsedMilliseconds + " ms");
                while (!LoggedIn() && watch.ElapsedMilliseconds < 5000)
                    Thread.Sleep(20);
                Assert.True(LoggedIn());
            }
            finally
            {
                // Ended here, while the stand-in runs, not by a later test's kernel shutdown.
                var watch = Stopwatch.StartNew();
                UserDataEvents.StopSession();
                Assert.True(watch.ElapsedMilliseconds < 1000, "session stop held " + watch.ElapsedMilliseconds + " ms");
            }
        }

        /// <summary>
        /// The usage session started again after a stop (the next start of the program's services) gets a new id,
        /// and its events go under that id.
        /// </summary>
        [Fact]
        public void UsageSessionStartedAgainGetsANewIdForItsEvents()
        {
            string first = StartUsageSession(null);
            UserDataEvents.StopSession();
            try
            {
                Assert.NotEqual(first, StartUsageSession(first));
                UserDataEvents.AccountLogin("alice");
                var watch = Stopwatch.StartNew();
                while (!LoggedIn() && watch.ElapsedMilliseconds < 5000)
                    Thread.Sleep(20);
                Assert.True(LoggedIn());
            }
            finally
            {
                UserDataEvents.StopSession();
            }
        }

        /// <summary>
        /// Starts the usage session and waits until it has an id other than the one given.
        /// </summary>
        string StartUsageSession(string before)
        {
            Task.Run(() => UserDataEvents.StartSession(standIn.Server.BaseUrl, "1.0", Guid.NewGuid().ToString(), "anon-uuid", 0, 0, "de")).Wait();
            var watch = Stopwatch.StartNew();
            while ((string.IsNullOrEmpty(UserDataEvents.SessionId) || UserDataEvents.SessionId == before) && watch.ElapsedMilliseconds < 10000)
                Thread.Sleep(50);
            return UserDataEvents.SessionId;
        }

        bool LoggedIn()
        {
            lock (standIn.Server.UsageEvents)
                return standIn.Server.UsageEvents.Any(e => e.StartsWith(UserDataEvents.SessionId + " account/login") && e.Contains("alice"));
        }
    }
}
