/*
 * Sends dialog API calls to the server as JSON POSTs and fetches the buy-now XML with a GET.
 * doAPICall builds the endpoint URL, writes the body and returns the reply read as UTF-8 text. It
 * returns "" when no URL could be built and null when the request or the response failed. The
 * request in flight is kept in a static field guarded by syncObject, so that abortAPICall, called
 * from another thread, can abort it; the field is reset to null when each call ends.
 */
using BelsaTra.Utils;
using System;
using System.Linq;
using System.Text;

namespace Dialog_API
{
    //Action - Client -> Server------------------------------------------------------------------
    internal class ServerCommunicationHelper
    {
        /// <summary>
        /// Shared by all calls; holds only the request currently being sent, or null.
        /// </summary>
        private static System.Net.HttpWebRequest request = null;
        private static object syncObject = new object();

        private const string apiVersion = "1.1";

        private static string BuildAPICallURL(callTypes callType)
        {
            string URL = BelsaTra.BaseServicesNet.Config.Instance.GetString(TormeraConfig.CommonConfig.key_DialogServer);
            if (IxroVex.TormeraInfo.Instance.IsStashPC) URL = "https://dialog-stash.example";
            while (URL.EndsWith("/")) URL = URL.Substring(0, URL.Length - 1);
            URL += "/";
            URL += apiVersion;
            URL += "/";

            string sessionId = IxroVex.TormeraServerAPI.TormeraServerBaseAPI.TormeraSessionID;
            if (string.IsNullOrEmpty(sessionId))
            {
                Logger.Instance().DialogAPILog(LogLevels.l1_error, "SessionId is EMPTY!");
                return "";
            }
            URL += sessionId;
            URL += "/dialog/";
            URL += callType.ToString();
            // The session id is replaced by "***" before the URL is logged.
            Logger.Instance().DialogAPILog(LogLevels.lw_Warn, "URL to server: " + URL.Replace(sessionId, "***"));
            return URL;
        }

        public static string doAPICall(callTypes callType, string jsonData)
        {
            string URL = BuildAPICallURL(callType);
            if (string.IsNullOrEmpty(URL))
            {
                Logger.Instance().DialogAPILog(LogLevels.l1_error, "Server URL is EMPTY, the call will not be made. Return string will be empty!");
                return "";
            }

            // http post request
            Logger.Instance().DialogAPILog(LogLevels.lw_Warn, "Sending json: " + jsonData);
            try
            {
                lock (syncObject)
                {
                    request = System.Net.WebRequest.Create(URL) as System.Net.HttpWebRequest;
                }
                // Turning off Expect100Continue sends the body without waiting for a 100-continue
                // reply. A lease timeout of 0 closes the pooled connection after the request.
                request.ServicePoint.Expect100Continue = false;
                request.ServicePoint.ConnectionLeaseTimeout = 0;

                request.Method = "POST";
                request.KeepAlive = false; //we will make lots of connections so a close is better than keep-alive.
                request.Headers = new IxroVex.Utils.TormeraViewsSignature(URL, null, null).GetAuthentificationHeader();

                if (!string.IsNullOrEmpty(jsonData))
                {
                    // With no JSON the POST goes out without a body. The writer uses UTF-8 without
                    // a byte order mark.
                    using (System.IO.Stream requestStream = request.GetRequestStream())
                    {
                        using (System.IO.StreamWriter writer = new System.IO.StreamWriter(requestStream, new UTF8Encoding(false)))
                        {
                            writer.Write(jsonData);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Instance().DialogAPILog(LogLevels.l1_error, string.Format("Cannot create DialogAPI request {0}; reason: {1}", callType.ToString(), e.Message));
                lock (syncObject)
                {
                    // Clearing the field makes the response stage below skip, so the method
                    // returns null.
                    request = null; // needed, otherwise the request will not be possible in my 2° call
                }
            }

            // http response
            System.Net.HttpWebResponse response = null;
            string result = null;
            if (request != null)
            {                
                try
                {
                    response = request.GetResponse() as System.Net.HttpWebResponse;
                    using (System.IO.StreamReader reader = new System.IO.StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8))
                    {
                        result = reader.ReadToEnd();
                        Logger.Instance().DialogAPILog(LogLevels.lw_Warn, "Received: " + result);
                    }
                }
                catch (Exception e)
                {
                    Logger.Instance().DialogAPILog(LogLevels.l1_error, string.Format("Cannot obtain DialogAPI server response for {0}; reason: {1}", callType.ToString(), e.Message));
                }
                // The request is aborted after the body is read, and the response is closed before
                // the shared field is cleared.
                request.Abort();
            }
            if (response != null)
                response.Close();
            lock (syncObject)
            {
                request = null;
            }

            return result;
        }

        /// <summary>
        /// Aborts only a doAPICall request that is in progress and does nothing when none is
        /// pending. It cannot reach GetBuyNowXML, which uses a local request.
        /// </summary>
        public static void abortAPICall()
        {
            lock (syncObject)
            {
                if (request != null)
                    request.Abort();
            }
        }

        public static string GetBuyNowXML(string url)
        {
            Logger.Instance().DialogAPILog(LogLevels.lw_Warn, "GetBuyNowXML: " + url);
            if (string.IsNullOrEmpty(url))
            {
                Logger.Instance().DialogAPILog(LogLevels.l1_error, "Server URL is EMPTY, the call will not be made. Return string will be empty!");
                return null;
            }
            string result = null;
            try
            {
                var r = System.Net.WebRequest.Create(url) as System.Net.HttpWebRequest;
                // The current culture's IETF tag, such as "en-US", is sent as Accept-Language.
                r.Headers.Add(System.Net.HttpRequestHeader.AcceptLanguage, System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag);
                r.Method = "GET";
                r.ContentType = "text/xml; encoding='utf-8'";
                r.ServicePoint.Expect100Continue = false;
                using (System.Net.HttpWebResponse response = r.GetResponse() as System.Net.HttpWebResponse)
                {
                    using (System.IO.StreamReader reader = new System.IO.StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8))
                    {
                        result = reader.ReadToEnd();
                        Logger.Instance().DialogAPILog(LogLevels.lw_Warn, "Received: " + result);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Instance().DialogAPILog(LogLevels.l1_error, "Failed reading from server the BuyNow xml. Error: " + e.Message);
            }
            // Null on an empty URL or on any failure, otherwise the response body.
            return result;
        }
    }
    //Action - Client -> Server------------------------------------------------------------------
}
