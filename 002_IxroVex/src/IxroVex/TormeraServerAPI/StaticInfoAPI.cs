/*
 * Fetches the Twitter and Facebook widget URLs for a stream or an artist. Both public methods
 * request staticinfo/getobject/{uid} with extended=1. They differ only in requestType, which
 * ProcessJSON uses to choose the type that fastJSON deserializes into.
 */
using fastJSON;
using jData.broadcast.radio;
using jData.media;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Web;

namespace IxroVex.TormeraServerAPI
{
    public class StaticInfoAPI : TormeraServerBaseAPI
    {
        protected enum eRequestType
        {
            undefined,
            stream,
            artist,
        }

        /// <summary>
        /// Stays undefined unless set in the object initializer; undefined sends parsing to the
        /// base class.
        /// </summary>
        private eRequestType requestType;

        private StaticInfoAPI(TormeraServerBaseAPI apiBase) : base(apiBase)
        {

        }

        //
        // STATIC BEHAVIOUR
        //
        public static KeyValuePair<string, string> GetStreamTwitterAndFacebook(string streamUID)
        {
            NameValueCollection nvc = HttpUtility.ParseQueryString("extended=1");
            // The UID is URL-encoded, so characters such as '/' or spaces stay inside one path
            // segment.
            string relativeUrl = string.Format("staticinfo/getobject/{0}", HttpUtility.UrlEncode(streamUID));

            StaticInfoAPI api = new StaticInfoAPI(GET(string.Empty, relativeUrl, null, nvc)) { requestType = eRequestType.stream };
            // The cast to DoWorkEventArgs selects which Request overload gets the second null,
            // since a bare null could match more than one.
            api.Request(null, (DoWorkEventArgs)null);
            StreamExtended data = api.Response as StreamExtended;
            // A failed request, a reply of another type and missing webContent all give a pair of
            // two nulls; the key holds the Twitter URL and the value the Facebook URL.
            if (data != null && data.webContent != null)
            {
                return new KeyValuePair<string, string>(data.webContent.twitterWidgetUrl, data.webContent.facebookWidgetUrl);
            }

            return new KeyValuePair<string, string>(null, null);
        }

        public static KeyValuePair<string, string> GetArtistTwitterAndFacebook(string artistUID)
        {
            NameValueCollection nvc = HttpUtility.ParseQueryString("extended=1");
            string relativeUrl = string.Format("staticinfo/getobject/{0}", HttpUtility.UrlEncode(artistUID));

            StaticInfoAPI api = new StaticInfoAPI(GET(string.Empty, relativeUrl, null, nvc)) { requestType = eRequestType.artist };
            api.Request(null, (DoWorkEventArgs)null);
            ArtistExtended data = api.Response as ArtistExtended;
            if (data != null && data.webContent != null)
            {
                return new KeyValuePair<string, string>(data.webContent.twitterWidgetUrl, data.webContent.facebookWidgetUrl);
            }

            return new KeyValuePair<string, string>(null, null);
        }

        #region non public stuff
        protected override object ProcessJSON(string jsonString)
        {
            switch (requestType)
            {
                case eRequestType.stream:
                    return JSON.Instance.ToObject<StreamExtended>(jsonString);
                case eRequestType.artist:
                    return JSON.Instance.ToObject<ArtistExtended>(jsonString);
            }

            return base.ProcessJSON(jsonString);
        }
        #endregion
    }
}
