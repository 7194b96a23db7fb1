/*
 * Artist entry for the search GUI that starts from either loaded ArtistData or only a name. When
 * only a name is known, the first read of SearchArtistImage queues a dispatcher call. That call
 * fetches the artist data synchronously, notifies the name and strength, then downloads the image.
 * Two flags keep each request to a single run per instance.
 */
using System;
using IxroVex;
using System.Windows.Media.Imaging;
using NewArtistBrowser;
using Wishlist;
using BelsaTra.Utils;

namespace SearchMusic
{
    public class SearchArtistGUIData : SearchItemBase, IWishableItem
    {
        public bool ShowStrengthInfo { get; private set; }
        public bool ShowWishedInfo { get; private set; }

        private ArtistData artistData = null;
        private string localArtistName = string.Empty;
        /// <summary>
        /// Cleared once a lookup is queued, or at construction when ArtistData is given, so the
        /// name lookup is queued at most once.
        /// </summary>
        private bool requestArtistData = true;
        /// <summary>
        /// Until artist data arrives, the UID is empty, the strength is 0 and the name falls back
        /// to the one passed in.
        /// </summary>
        public string ArtistUID { get { return artistData != null ? artistData.ArtistUID : string.Empty; } }
        public double ArtistStrength { get { return artistData != null ? artistData.OriginalWeight : 0; } }
        public string SearchArtistName { get { return artistData != null ? artistData.ArtistName : localArtistName; } }

        public ArtistData getArtistData_Synch()
        {
            if (artistData == null)
            {
                // Blocks the caller while it looks up the local name. The result is cached, so
                // later calls return it without a new lookup.
                artistData = ArtistsDataProvider.InstanceUsedByAllOthersExceptMO.getArtistDataByName_Synch(localArtistName, null);
            }

            return artistData;
        }

        private BitmapImage artistImage = null;
        private bool requestImage = true;
        public BitmapImage SearchArtistImage
        {
            get 
            {
                if (this.requestImage)
                {
                    this.requestImage = false;

                    if (artistData == null)
                    {
                        if (this.requestArtistData)
                        {
                            this.requestArtistData = false;
                            // Queued on the dispatcher instead of running inside this getter, so
                            // the getter returns null until the download callback sets an image.
                            BelsaTra.Utils.UIDispatcher.Dispatcher.BeginInvoke(new Action(requestArtistDataAsync));
                        }
                    }
                    else
                    {
                        artistData.downloadArtistImage(this.onImageDownloaded);
                    }
                }

                return this.artistImage; 
            }
        }

        private void requestArtistDataAsync()
        {
            getArtistData_Synch();

            Notify("SearchArtistName");
            Notify("ArtistStrength");

            artistData.downloadArtistImage(this.onImageDownloaded);
        }

        private void onImageDownloaded(BitmapImage image)
        {
            // Ignores a repeat delivery of the same image so no redundant notification is raised.
            if (image == this.artistImage)
            {
                return;
            }

            this.artistImage = image;
            Notify("SearchArtistImage");
        }

        public SearchArtistGUIData()
        {
        }

        public SearchArtistGUIData(ArtistData artistData, bool showWishedInfo, bool showStrengthInfo)
        {
            this.requestArtistData = false;
            this.artistData = artistData;
            this.ShowWishedInfo = showWishedInfo;
            this.ShowStrengthInfo = showStrengthInfo;
        }

        public SearchArtistGUIData(string artistName, bool showWishedInfo, bool showStrengthInfo)
        {
            this.localArtistName = artistName;
            this.ShowWishedInfo = showWishedInfo;
            this.ShowStrengthInfo = showStrengthInfo;
        }

        #region IWishableItem Members

        bool IWishableItem.isWished()
        {
            return this.IsWished;
        }

        void IWishableItem.setWished(bool wished)
        {
            this.IsWished = wished;
        }

        BaseWish IWishableItem.getWishItem()
        {
            if (null == this.artistWish)
            {
                // Built only once, so if artist data is still missing at that moment the wish
                // keeps an empty UID and the local name.
                this.artistWish = new ArtistWish(this.ArtistUID, this.SearchArtistName);
            }

            return artistWish;
        }

        private ArtistWish artistWish = null;

        #endregion
    }
}
