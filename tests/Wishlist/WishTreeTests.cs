/*
 * Tests the wishlist data models without a server: child tracks and their file limits, tree order
 * and visibility, how wishes match, moving between wishlists and naming them, the autostop job
 * limit and the job's format. The constructor registers the config values and sets the shared
 * Config.Instance so top-hit tracks are limited to 2 files and other tracks have no limit. The
 * Limit and IsFulfilled assertions depend on these values.
 */
using System.Collections.Generic;
using BelsaTra.BaseServicesNet;
using IxroVex;
using IxroVex.JobLimits;
using ManagedConfig;
using ManagedInterfaces;
using Wishlist;
using Xunit;

namespace VelraTix.Tests.Wishlist
{
    [Collection("Wishlist")]
    public class WishTreeTests
    {
        // A wish of the tree, as the tab builds them from the server's entries.
        class ArtistWishItem : WishItemDataModel
        {
            /// <summary>
            /// The uid is "ar" plus the id, e.g. 1 gives "ar1"; tree may be null when a test uses
            /// no tree.
            /// </summary>
            public ArtistWishItem(int itemId, WishesVisualTreeDataModel tree) : base(WishItemType.Artist, "ar" + itemId, itemId, tree) { }
        }

        public WishTreeTests()
        {
            CMusicFinderConfig.Instance.RegisterConfigValues();
            WishlistJobSettingsConfig.Instance.RegisterConfigValues();
            WishlistJobLimitConfig.Instance.RegisterConfigValues();
            // Top hits get a limit of 2 and non-top-hits none, so a child's Limit is expected to
            // follow its IsTopHit flag.
            Config.Instance.Set(WishlistJobLimitConfig.key_HasTrackLimitForTopHits, true);
            Config.Instance.Set(WishlistJobLimitConfig.key_CountTrackLimitForTopHits, 2);
            Config.Instance.Set(WishlistJobLimitConfig.key_HasTrackLimitForNotTopHits, false);
        }

        [Fact]
        public void ChildFilesFulfilTheChildByItsLimitAndResetStartsAfresh()
        {
            var artist = new ArtistWishItem(1, null);
            var hit = new ResultingTrackItem(new TrackWish("tr1", "A", "Hit"), -1, false, null);
            var other = new ResultingTrackItem(new TrackWish("tr2", "A", "Other"), -1, false, null);
            artist.AddWishItemChild(hit);
            artist.AddWishItemChild(other);
            // The flag is set after adding, yet Limit then reads 2, so the limit follows the flag
            // rather than the moment of adding.
            hit.IsTopHit = true;

            Assert.True(hit.isChildItem());
            Assert.Equal(2, hit.Limit);
            Assert.Equal(WishItemDataModel.NoLimit, other.Limit);

            // Trace with limit 2: one file leaves hit unfulfilled and the second fulfils it; other
            // has NoLimit, so its one file does not fulfil it.
            hit.incrementFilesCount();
            Assert.False(hit.IsFulfilled);
            hit.incrementFilesCount();
            other.incrementFilesCount();
            Assert.True(hit.IsFulfilled);
            Assert.False(other.IsFulfilled);

            // Reset clears each child's file count and fulfilment but keeps the limit taken from
            // the config.
            artist.Reset();
            Assert.Equal(0, hit.FilesCount);
            Assert.False(hit.IsFulfilled);
            Assert.Equal(2, hit.Limit);

            // Removing the children also detaches them, so hit is no longer a child item.
            artist.RemoveChildren();
            Assert.Empty(artist.Tracks);
            Assert.False(hit.isChildItem());
        }

        [Fact]
        public void TreeInsertsAfterPredecessorAndShowsChildrenOfExpandedWishes()
        {
            var tree = new WishesVisualTreeDataModel();
            var first = new ArtistWishItem(1, tree);
            var last = new ArtistWishItem(3, tree);
            var middle = new ArtistWishItem(2, tree);
            var child = new ResultingTrackItem(new TrackWish("tr1", "A", "T"), 1, false, tree);
            middle.AddWishItemChild(child);

            // With no predecessor the items go in as given; the second call with 1 puts middle
            // after the item whose id is 1, giving first, middle, last.
            tree.addItemsSorted(new List<WishItem> { first, last }, null);
            tree.addItemsSorted(new List<WishItem> { middle }, 1);
            Assert.Equal(new WishItemDataModel[] { first, middle, last }, tree.Items);
            // Three, not four: child stays hidden until middle is expanded.
            Assert.Equal(3, tree.VisibleItems.Count);

            middle.IsExpanded = true;
            Assert.Equal(new WishItemDataModel[] { first, middle, child, last }, tree.VisibleItems);
            Assert.True(tree.isAtLeastOneArtistWish());

            // With every artist wish removed, the tree no longer reports one.
            tree.removeWishItems(new List<WishItem> { first, middle, last });
            Assert.Empty(tree.VisibleItems);
            Assert.False(tree.isAtLeastOneArtistWish());
        }

        [Fact]
        public void WishesMatchByUidOrElseByNames()
        {
            // Matching: equal uids match whatever the names; an undefined uid falls back to names,
            // compared regardless of case; two different valid uids never match even with equal
            // names; an artist and a compilation wish with the same uid do not match.
            Assert.True(new TrackWish("tr1", "A", "x").isSameWish(new TrackWish("tr1", "B", "y")));
            Assert.True(new TrackWish("UNDEFINED_WISH_UID", "Artist", "Song").isSameWish(new TrackWish("tr9", "artist", "SONG")));
            Assert.False(new TrackWish("tr1", "A", "T").isSameWish(new TrackWish("tr2", "A", "T")));
            Assert.False(new ArtistWish("ar1", "A").isSameWish(new CompilationWish("ar1", "A", null)));
            Assert.False(BaseWish.isValidWishUid("UNDEFINED_WISH_UID"));
        }

        [Fact]
        public void NextWishlistWrapsAndFreeNameGetsANumber()
        {
            var model = new WishesTabDataModel();
            var rock = new WishlistItem("Rock", 0, "wl1", 1);
            var pop = new WishlistItem("Pop", 0, "wl2", 2);
            model.initAllWishlists(new List<WishlistItem> { rock, pop });

            // Pop is the last list, so the next one wraps to Rock; "Rock" is taken, so the free
            // name gets a number, "Rock (2)".
            model.setCurrentWishlist(pop);
            Assert.Same(rock, model.getWishlistAfterTheCurrentWishlist());
            Assert.Same(pop, model.getCurrentWishlistFromRegistry());
            Assert.Equal("Rock (2)", model.getNextAvailableWishlistName("Rock"));

            // Removing id 2, the current Pop, makes Rock the current list.
            model.removeWishlistItems(new List<int> { 2 });
            Assert.Same(rock, model.getCurrentWishlistFromRegistry());
        }

        [Fact]
        public void AutostopByFilesCountFinishesTheRunningJobOnce()
        {
            // Autostop after 2 downloaded files.
            Config.Instance.Set(WishlistJobSettingsConfig.key_IsAutostopWishlistFulfillingEnabled, true);
            Config.Instance.Set(WishlistJobSettingsConfig.key_AutostopLimitType, (int)WishlistJobSettingsConfig.eAutostopLimitType.filesCount);
            Config.Instance.Set(WishlistJobSettingsConfig.key_AutoStopLimitFilesCount, 2);
            var model = new WishesTabDataModel();
            var limits = new WishlistJobLimitsDataModel(model);
            int finished = 0;
            limits.JobFinishedEvent += () => finished++;

            // While hunting is inactive the counts do not finish the job.
            limits.IncrementDownloadedTrackCount();
            limits.IncrementDownloadedTrackCount();
            Assert.Equal(0, finished);

            model.IsWishHuntingActive = true;
            limits.IncrementDownloadedTrackCount();
            limits.IncrementDownloadedTrackCount();
            limits.IncrementDownloadedTrackCount();
            // The event fires once even though three counts in active hunting pass the limit of 2.
            Assert.Equal(1, finished);
            Assert.True(limits.IsFulfilled);
        }

        [Fact]
        public void JobAsksForAudioWhenTheLicenceRefusesVideo()
        {
            // With the format setting false and a licence manager whose callbacks do nothing, the
            // job's av field is expected to be "audio".
            Config.Instance.Set(WishlistJobSettingsConfig.key_FormatAudioOrVideo, false);
            var licence = new Dialog_API.FeaturesValidator(new Dialog_API.LicenseManager(f => { }, p => { }), f => { });
            var job = (jData.wishlist.FulfillmentJob)WishlistJobSettingsDialogDataModel.getCurrentFulfillmentJobData(licence);
            Assert.Equal("audio", job.av);
        }
    }
}
