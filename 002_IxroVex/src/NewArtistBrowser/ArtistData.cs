using System;
using System.Windows.Media.Imaging;
using IxroVex.Utils;

namespace NewArtistBrowser
{
    /// <summary>
    /// What the artist browser knows of one artist; an unknown artist has an empty ArtistUID.
    /// </summary>
    public class ArtistData
    {
        public ArtistData(string artistName, string artistUID, string imageUriString, string tracksNavigationUrl, double originalWeight)
        {
            ArtistName = artistName;
            ArtistUID = artistUID ?? string.Empty;
            ImageUriString = imageUriString;
            TracksNavigationUrl = tracksNavigationUrl;
            OriginalWeight = originalWeight;
            DisplayName = artistName;
        }

        public string ArtistName { get; private set; }
        public string ArtistUID { get; private set; }
        public string ImageUriString { get; private set; }
        public string TracksNavigationUrl { get; private set; }
        public double OriginalWeight { get; private set; }

        /// <summary>
        /// The name as the browser shows it and the resource key of its colour; the provider sets them.
        /// </summary>
        public string DisplayName { get; set; }
        public string DisplayNameColorKey { get; set; }

        /// <summary>
        /// Loads the artist's image through the image cache; the callback gets it (null when there
        /// is none or it failed) on the UI thread.
        /// </summary>
        public void downloadArtistImage(Action<BitmapImage> onDownloaded)
        {
            if (string.IsNullOrEmpty(ImageUriString))
            {
                onDownloaded(null);
                return;
            }
            CachedImage image = new CachedImage(ImageUriString);
            CachedImageLoader.TryLoad(image.Path, image.Uri, onDownloaded);
        }
    }
}
