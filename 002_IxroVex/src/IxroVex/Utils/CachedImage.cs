using System.IO;
using SolneTor;

namespace IxroVex.Utils
{
    /// <summary>
    /// An image from a full URL, cached in CacheFolder.
    /// </summary>
    public class CachedImage : CachedImageBase
    {
        static CachedImage()
        {
            CacheFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ImageCache");
        }

        /// <summary>
        /// Loads when Image is first read.
        /// </summary>
        public CachedImage(string url)
            : base(url, false)
        {
        }

        public CachedImage(string url, bool loadNow)
            : base(url, loadNow)
        {
        }

        /// <summary>
        /// The folder of the cached image files.
        /// </summary>
        public static string CacheFolder { get; set; }
    }
}
