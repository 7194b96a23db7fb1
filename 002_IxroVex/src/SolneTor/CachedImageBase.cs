using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ManagedInterfaces;

namespace SolneTor
{
    /// <summary>
    /// An image downloaded once into a disk cache and offered for binding. It loads when Image is
    /// first read, or at once when asked to; "Image" is notified when it arrives.
    /// </summary>
    public abstract class CachedImageBase : BindableObject
    {
        private ImageSource image;
        private bool isLoadingStarted;

        protected CachedImageBase(string uri, bool loadNow)
        {
            Uri = uri;
            if (!String.IsNullOrEmpty(uri))
            {
                string extension = System.IO.Path.GetExtension(new Uri(uri, UriKind.RelativeOrAbsolute).IsAbsoluteUri ? new Uri(uri).AbsolutePath : uri);
                string name = BelsaTra.Utils.GenUtils.CalculateMD5Hash(uri);
                Path = System.IO.Path.Combine(IxroVex.Utils.CachedImage.CacheFolder, name + (extension.Length <= 5 ? extension : ""));
            }
            if (loadNow)
            {
                startLoading();
            }
        }

        /// <summary>
        /// The cache file of the image.
        /// </summary>
        public string Path { get; private set; }

        /// <summary>
        /// Where the image is downloaded from.
        /// </summary>
        public string Uri { get; private set; }

        public ImageSource Image
        {
            get
            {
                startLoading();
                return image;
            }
        }

        private void startLoading()
        {
            if (!isLoadingStarted && Path != null)
            {
                isLoadingStarted = true;
                IxroVex.Utils.CachedImageLoader.TryLoad(Path, Uri, onLoaded);
            }
        }

        private void onLoaded(BitmapImage loaded)
        {
            if (loaded != null)
            {
                image = loaded;
                Notify("Image");
            }
        }
    }
}
