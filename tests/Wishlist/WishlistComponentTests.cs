/*
 * Drives the wishes tab logic against the StandInFixture server: each test creates a wishlist
 * through the tab or the API, changes it, and pumps the dispatcher until the tab's model shows the
 * server's events, then deletes its lists. The tab is static and built by the first instance, so
 * every test shares it and the lists it holds. Each constructor starts a new events session for
 * that test. offered collects what the features validator offers, so a test can check that an
 * upgrade was offered.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Threading;
using BelsaTra.Utils;
using Dialog_API;
using IxroVex;
using IxroVex.TormeraEvents;
using IxroVex.TormeraServerAPI;
using ManagedConfig;
using ManagedInterfaces;
using VelraTix.Tests.Api;
using Wishlist;
using Xunit;

namespace VelraTix.Tests.Wishlist
{
    /// <summary>
    /// The wishes tab against the server stand-in: the tab logic sends each change to the server and its
    /// tree follows the list events the events stand-in pushes back. WishlistTormeraComponent also builds
    /// the artist browser (WishesBrowserBusinessLogic), whose data model holds WPF images and does not
    /// load under Mono, so the tab logic is built here as the component builds it. The name dialog
    /// (provideWishlistName) is a WPF window: a rename goes through the API call the tab makes with
    /// the name it asked for.
    /// </summary>
    [Collection("server stand-in")]
    public class WishlistComponentTests
    {
        /// <summary>
        /// Shared across tests; a test that checks it clears it first.
        /// </summary>
        static readonly List<int> offered = new List<int>();
        /// <summary>
        /// Built once; later instances return early and reuse it, so their config registration is
        /// not repeated.
        /// </summary>
        static WishesTabBusinessLogicBase tab;
        readonly StandInFixture standIn;

        public WishlistComponentTests(StandInFixture standIn)
        {
            this.standIn = standIn;
            UIDispatcher.Initialize();
            standIn.NewEventsSession();
            if (tab != null)
                return;
            CMusicFinderConfig.Instance.RegisterConfigValues();
            WishlistJobSettingsConfig.Instance.RegisterConfigValues();
            WishlistJobLimitConfig.Instance.RegisterConfigValues();
            InterfacesCollector collector = new InterfacesCollector();
            // FeaturesValidator's second argument receives each offered feature, which is added to
            // offered; the test compares it with the feature cast to int.
            collector.setInterface<IFeaturesValidator>(new FeaturesValidator(new LicenseManager(offer => { }, p => { }), offered.Add));
            var interfaces = new TormeraInterfaces(new TormeraConfig.TormeraConfig(), collector);
            var dataModel = new WishesTabDataModel();
            var wishes = new WishesList(dataModel.WishesTree);
            tab = new WishesTabBusinessLogic(interfaces, dataModel, wishes, new WishFulfillingBusinessLogic(wishes, dataModel).JobLimitsDataModel, "My Wishlist");
        }

        /// <summary> Runs the test thread's dispatcher (where the tab applies server events) until the condition holds. </summary>
        internal static void Pump(Func<bool> until)
        {
            // A nested DispatcherFrame runs the test thread's dispatcher, so queued server events
            // are applied while waiting.
            DispatcherFrame frame = new DispatcherFrame();
            DateTime deadline = DateTime.Now.AddSeconds(10);
            DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(20) };
            // The condition is checked only on each 20 ms tick, and the frame ends once it holds
            // or 10 s have passed.
            timer.Tick += (s, e) => { if (until() || DateTime.Now > deadline) frame.Continue = false; };
            timer.Start();
            Dispatcher.PushFrame(frame);
            timer.Stop();
            // Re-checked after the frame ends, so a timeout fails the test here instead of passing
            // silently.
            Assert.True(until());
        }

        static WishlistItem CreateAndSelect(string name)
        {
            // The new list becomes current only when its event is applied, so the call waits for
            // its name before returning the item.
            WishesTabBusinessLogicBase.createAndSelectWishlist(name);
            Pump(() => tab.DataModel.CurrentWishlistName == name);
            return tab.DataModel.CurrentWishlistItem;
        }

        static IEnumerable<string> Tree()
        {
            // Wish uids in tree order.
            return tab.DataModel.WishesTree.Items.Select(wish => wish.WishUID);
        }

        [Fact]
        public void WishlistIsCreatedFilledRenamedAndDeletedThroughTheTab()
        {
            WishlistItem list = CreateAndSelect("Weekend");

            tab.addWishesToTheCurrentWishlist(new BaseWish[] { new TrackWish("tr1", "The Low Lanterns", "Northbound"), new ArtistWish("ar2", "Mira Vale") }, false);
            Pump(() => Tree().Count() == 2);
            Assert.Equal(new[] { "tr1", "ar2" }, Tree());
            Assert.Equal(new[] { "Northbound", "Mira Vale" }, tab.DataModel.WishesTree.Items.Select(wish => wish is Artist_WishItemDataModel ? wish.Artist : wish.Title));
            Assert.True(list.HasAtLeastOneArtistWish);
            // The list's wish count is updated apart from the tree, so it is awaited on its own.
            Pump(() => list.WishesCount == 2);

            tab.removeWishesFromTheCurrentWishlist(new BaseWish[] { new TrackWish("tr1", "The Low Lanterns", "Northbound") });
            Pump(() => Tree().Count() == 1);
            Assert.Equal(new[] { "ar2" }, Tree());

            // The rename goes straight through the API with the new name; the list item is
            // expected to follow the server's event.
            WishlistAPI.renameWishlist(list.WishlistUID, "Weekend drive");
            Pump(() => list.WishlistName == "Weekend drive");

            tab.deleteWishlistItem(list);
            Pump(() => !tab.DataModel.Wishlists.Contains(list));
            // After the deletion the tab has moved to another list.
            Assert.NotSame(list, tab.DataModel.CurrentWishlistItem);
        }

        [Fact]
        public void ExportedListImportsWithTheSameWishesAndTakesOtherClientsChanges()
        {
            WishlistItem list = CreateAndSelect("Tour");
            tab.addWishesToTheCurrentWishlist(new BaseWish[] { new ArtistWish("ar1", "The Low Lanterns"), new TrackWish("tr2", "The Low Lanterns", "Paper Lights") }, false);
            Pump(() => Tree().Count() == 2);
            // Six hex characters from a GUID make the file name, and so the imported list's name,
            // unique per run.
            string file = Path.Combine(Path.GetTempPath(), "Tour copy " + Guid.NewGuid().ToString("N").Substring(0, 6) + ".xml");

            WishesTabBusinessLogicBase.saveWishlistToFile(list.WishlistUID, file);
            // The import creates a new list named after the file without its extension and makes
            // it current; both conditions are awaited together.
            Assert.True(tab.importWishlistFromFile(file, null, true, true));
            Pump(() => tab.DataModel.CurrentWishlistName == Path.GetFileNameWithoutExtension(file) && Tree().Count() == 2);
            Assert.Equal(new[] { "ar1", "tr2" }, Tree());
            File.Delete(file);

            // Another client adds a wish to the list this tab shows.
            string other = (string)Newtonsoft.Json.Linq.JObject.Parse(new WebClient().UploadString(standIn.Server.BaseUrl + "session/new", "{\"user_uuid\":\"u2\",\"machine_uuid\":\"m2\"}"))["session_id"];
            new WebClient().UploadString(standIn.Server.BaseUrl + other + "/wishlist/" + tab.DataModel.CurrentWishlistItem.WishlistUID + "/wishes/add", "{\"wishUID\":[\"tr3\"]}");
            Pump(() => Tree().Count() == 3);
            Assert.Equal("Cold Engine", tab.DataModel.WishesTree.Items.Last().Title);

            // The imported copy is the current list; it is deleted first, then the original.
            WishlistItem copy = tab.DataModel.CurrentWishlistItem;
            tab.deleteWishlistItem(copy);
            Pump(() => !tab.DataModel.Wishlists.Contains(copy));
            tab.deleteWishlistItem(list);
            Pump(() => !tab.DataModel.Wishlists.Contains(list));
        }

        [Fact]
        public void FulfilmentIsRefusedWithoutTheLicenceAndOffersTheUpgrade()
        {
            WishlistItem list = CreateAndSelect("Night");
            offered.Clear();

            // Without the licence, starting is refused, WishlistHunting is offered exactly once,
            // and the server lists no fulfilling clients for the list.
            Assert.False(tab.startWishlistFulfilling(list));
            Assert.Equal(new List<int> { (int)eTormeraFeatures.WishlistHunting }, offered);
            Assert.Empty(WishlistAPI.getWishlists().data.Single(wishlist => wishlist.wishlistUID == list.WishlistUID).fulfillingClients);

            tab.deleteWishlistItem(list);
            Pump(() => !tab.DataModel.Wishlists.Contains(list));
        }
    }
}
