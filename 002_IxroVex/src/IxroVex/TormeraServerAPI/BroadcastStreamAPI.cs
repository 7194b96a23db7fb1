/*
 * Reports the progress of stream ripping to the server's broadcaststream endpoints: mirror lookup,
 * connection success, end and failure, tag changes and track cut points. Each public method
 * gathers its values, encodes free text such as ICY headers and tag strings as Base64, nests
 * position and wishlist data as dictionaries, and goes through one of the two private Post
 * overloads. Those return an unsent BroadcastStreamAPI, so the caller decides when to call
 * Request. The stream uid is URL-encoded into every path, and most calls carry a requestNumber.
 */
using jData.broadcast.radio;
using System.Web;
using System.Collections.Specialized;
using System.Windows;
using System;
using BelsaTra.Utils;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Text;

namespace IxroVex.TormeraServerAPI
{
    /// <summary>
    /// common broadcast REST-API
    /// </summary>
    public class BroadcastStreamAPI : TormeraServerBaseAPI
    {
        /// <summary>
        /// Private, so instances come only from the static methods here.
        /// </summary>
        private BroadcastStreamAPI(TormeraServerBaseAPI apiBase) : base(apiBase) { }


        private static string FUNCTIONALITY = "broadcaststream";


        public static BroadcastStreamAPI GetMirrors(string streamUID)
        {
            NameValueCollection queryParams = HttpUtility.ParseQueryString(String.Empty);
            // UrlEncode keeps the uid a single path segment, e.g. "a b" becomes "a+b" and a slash
            // becomes "%2f".
            TormeraServerBaseAPI baseApi = TormeraServerBaseAPI.GET(FUNCTIONALITY, String.Format("broadcaststream/{0}/mirrors", HttpUtility.UrlEncode(streamUID)), null, queryParams);
            return new BroadcastStreamAPI(baseApi);
        }



        /// <summary>
        /// Flat string-pair overload; RippingConnectionFailed is its only caller.
        /// </summary>
        static BroadcastStreamAPI Post(string url, NameValueCollection queryParams)
        {
            TormeraServerBaseAPI baseApi = TormeraServerBaseAPI.POST_WithNameValueCollection(FUNCTIONALITY, url, queryParams);
            return new BroadcastStreamAPI(baseApi);
            
        }
        
        /// <summary>
        /// Dictionary overload for bodies with numbers or nested dictionaries; all other reporting
        /// methods use it.
        /// </summary>
        static BroadcastStreamAPI Post(string url, Dictionary<string, object> postParams)
        {
            TormeraServerBaseAPI baseApi = TormeraServerBaseAPI.POST(FUNCTIONALITY, url, postParams, false);
            return new BroadcastStreamAPI(baseApi);
            
        }



        public static BroadcastStreamAPI RippingConnectionSucceeded(string streamUID, string mirrorUrl, string icyHeader, long timeStamp, string target,
                                                                    AutoRip.WishTrackChange wishedTrack, int requestNumber = 0)
        {
            Dictionary<string, object> queryParams = new Dictionary<string,object>();
            queryParams.Add( "mirrorUrl", mirrorUrl);
            // The raw ICY header is sent as Base64 of its UTF-8 bytes.
            queryParams.Add( "header", ConvertToBase64(icyHeader));
            queryParams.Add( "target", target);
            queryParams.Add( "timestamp", TormeraServerBaseAPI.getTimestampExpectedFormat(timeStamp));
            // requestNumber defaults to 0 when the caller gives none.
            queryParams.Add( "requestNumber", requestNumber);

            // wishlistTarget is added only when a wished track is given; null leaves the key out.
            if (wishedTrack != null)
            {
                queryParams.Add("wishlistTarget", BuildWishlistTarget_JSONStructure(wishedTrack));
            }

            return Post(String.Format("broadcaststream/{0}/connectionsucceeded", HttpUtility.UrlEncode(streamUID)), queryParams);
        }

        static Dictionary<string, object> BuildWishlistTarget_JSONStructure(AutoRip.WishTrackChange wishedTrack)
        {
            Dictionary<string,object> wishTarget = new Dictionary<string,object>();
            
            // artist and title go as plain text, while the changed tag string is Base64-encoded
            // like the other tag fields.
            wishTarget.Add("artist", wishedTrack.artist);
            wishTarget.Add("title", wishedTrack.title);
            wishTarget.Add("tagstring", ConvertToBase64(wishedTrack.tagschanged));

            return wishTarget;
        }



        public static BroadcastStreamAPI RippingConnectionEnded(string streamUID, string reason, string mirrorUrl,  int requestNumber)
        {
            Dictionary<string, object> queryParams = new Dictionary<string, object>();
            queryParams.Add("reason", reason);
            queryParams.Add("mirrorUrl", mirrorUrl);
            queryParams.Add("requestNumber", requestNumber);

            return Post(String.Format("broadcaststream/{0}/connectionended", HttpUtility.UrlEncode(streamUID)), queryParams);
        }

        public static BroadcastStreamAPI RippingConnectionFailed(string streamUID, string mirrorUrl, string reason)
        {
            NameValueCollection queryParams = HttpUtility.ParseQueryString(String.Empty);
            queryParams.Add("mirrorUrl", mirrorUrl);
            // The failure reason is sent under the key httpStatus.
            queryParams.Add("httpStatus", reason);

            return Post(String.Format("broadcaststream/{0}/connectionfailed", HttpUtility.UrlEncode(streamUID)), queryParams);
        }
        
        public static BroadcastStreamAPI ShoutcastTagChanged(string streamUID, string plainTagString, AutoRip.Broadcast_TrackPosition pos, int requestNumber)
        {
            Dictionary<string, object> queryParams = new Dictionary<string, object>();
            queryParams.Add("tagstring", ConvertToBase64(plainTagString));
            queryParams.Add("position", BuildPositionJSONStructure(pos));
            queryParams.Add("requestNumber", requestNumber);

            return Post(String.Format("broadcaststream/{0}/tagschanged", HttpUtility.UrlEncode(streamUID)), queryParams);
        }


        public static BroadcastStreamAPI TrackCutBegin(string streamUID, AutoRip.Broadcast_TrackPosition pos, string songId, string quality, int silenceQualityThresholdLevel, int requestNumber)
        {
            
            // Begin and end share the body from BuildTrackCut_Begin_End and differ only in the
            // endpoint; requestNumber is added here, on top of that body.
            Dictionary<string, object> queryParams = BuildTrackCut_Begin_End(streamUID, pos, songId, quality, silenceQualityThresholdLevel);            
            queryParams.Add("requestNumber", requestNumber);

            return Post(String.Format("broadcaststream/{0}/trackcutbegin", HttpUtility.UrlEncode(streamUID)), queryParams);
        }

        public static BroadcastStreamAPI TrackCutEnd(string streamUID, AutoRip.Broadcast_TrackPosition pos, string songId, string quality, int silenceQualityThresholdLevel, int requestNumber)
        {
            
            Dictionary<string, object> queryParams = BuildTrackCut_Begin_End(streamUID, pos, songId, quality, silenceQualityThresholdLevel);            
            queryParams.Add("requestNumber", requestNumber);

            return Post(String.Format("broadcaststream/{0}/trackcutend", HttpUtility.UrlEncode(streamUID)), queryParams);
        }

        static Dictionary<string, object> BuildTrackCut_Begin_End(string streamUID, AutoRip.Broadcast_TrackPosition pos, string songId, string quality, int silenceQualityThresholdLevel)
        {
            Dictionary<string, object> queryParams = new Dictionary<string, object>();
            // streamUID goes into the body as well as the path, and in the body it is not
            // URL-encoded.
            queryParams.Add("streamUID", streamUID);
            queryParams.Add("songID", songId);
            queryParams.Add("quality", quality);
            queryParams.Add("silenceQualityThresholdLevel", silenceQualityThresholdLevel);

            queryParams.Add("position", BuildPositionJSONStructure(pos));

            return queryParams;
        }

        static Dictionary<string, object> BuildPositionJSONStructure(AutoRip.Broadcast_TrackPosition pos)
        {
            Dictionary<string, object> posParams = new Dictionary<string, object>();
            
            // characteristicSequence is sent as it is, sequenceOffset and bytecount as strings,
            // and time through getTimestampExpectedFormat.
            posParams.Add("characteristicSequence", pos.characteristicSequence);
            posParams.Add("sequenceOffset", String.Format("{0}", pos.sequenceOffset));
            posParams.Add("bytecount", pos.bytecount.ToString());
            posParams.Add("timestamp", TormeraServerBaseAPI.getTimestampExpectedFormat(pos.time));
            
            return posParams;
        }

        /// <summary>
        /// UTF-8 bytes then Base64, e.g. "Ab" gives "QWI="; null text makes GetBytes throw.
        /// </summary>
        private static string ConvertToBase64(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

    }
}
