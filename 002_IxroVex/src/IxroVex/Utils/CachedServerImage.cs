using System;
using SolneTor;

namespace IxroVex.Utils
{
    /// <summary>
    /// An image named by a path on the product's server (such as a station logo), cached like
    /// CachedImage. It loads when Image is first read.
    /// </summary>
    public class CachedServerImage : CachedImageBase
    {
        public CachedServerImage(string path)
            : base(toServerUri(path), false)
        {
        }

        /// <summary>
        /// The server the paths are relative to, e.g. "http://127.0.0.1:8080/".
        /// </summary>
        public static string ServerBaseUri { get; set; }

        private static string toServerUri(string path)
        {
            if (String.IsNullOrEmpty(path) || String.IsNullOrEmpty(ServerBaseUri))
            {
                return null;
            }
            return new Uri(new Uri(ServerBaseUri), path).ToString();
        }
    }
}
