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
        /// The paths are relative to the API server (TormeraServerBaseAPI.ServerAddress, once known).
        /// </summary>
        private static string toServerUri(string path)
        {
            string server = IxroVex.TormeraServerAPI.TormeraServerBaseAPI.ServerAddress;
            if (String.IsNullOrEmpty(path) || String.IsNullOrEmpty(server))
            {
                return null;
            }
            return new Uri(new Uri("http://" + server + "/"), path).ToString();
        }
    }
}
