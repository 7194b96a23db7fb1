using System.Collections.Specialized;
using System.Web;
using fastJSON;

namespace IxroVex.TormeraServerAPI
{
    /// <summary>
    /// Music television channels of a country. The answer is plain JSON (no jData type): country,
    /// countries {code: name}, genres {uid: name}, cdnIdentifier and cdnBaseURL for the logo URLs,
    /// and the channels.
    /// </summary>
    public class MusicTelevisionAPI : TormeraServerBaseAPI
    {
        private MusicTelevisionAPI(TormeraServerBaseAPI apiBase) :
            base(apiBase)
        {
        }

        /// <summary>
        /// An empty country lets the server choose the client's one.
        /// </summary>
        public static MusicTelevisionAPI getChannels(string country)
        {
            NameValueCollection query = HttpUtility.ParseQueryString(string.Empty);
            if (!string.IsNullOrEmpty(country))
            {
                query.Add("country", country);
            }
            return new MusicTelevisionAPI(GET("musictelevision", "/musictelevision/channels/", query));
        }

        protected override object ProcessJSON(string json)
        {
            return JSON.Instance.Parse(json);
        }
    }
}
