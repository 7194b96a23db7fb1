/*
 * Uploads a batch of local tracks for one device as a partial index update, through a single POST
 * to usermedia/device/{deviceID}/upload.index/partial.
 */
using fastJSON;
using jData.media;
using System;
using System.Collections.Generic;

namespace IxroVex.TormeraServerAPI
{
    public class UserMediaAPI : TormeraServerBaseAPI
    {
        private UserMediaAPI(TormeraServerBaseAPI apiBase) :
            base(apiBase)
        {
        }

        public static void partialIndexUpload(DateTime timeInfo, string functionality, string resource, string purpose, string deviceID, List<LocalTrackForUpload> items)
        {
            // A null list sends nothing, while an empty list still posts, with an empty insTracks.
            if (items == null)
            {
                return;
            }
            Dictionary<string, object> paramsToSend = new Dictionary<string, object>();
            paramsToSend.Add("timeInfo", getExpectedFormatUTC(timeInfo));
            paramsToSend.Add("resource", resource);
            paramsToSend.Add("functionality", functionality);
            paramsToSend.Add("purpose", purpose);
            paramsToSend.Add("insTracks", items);
            // deviceID is put into the path as given, with no encoding.
            string partialIndex = string.Format("usermedia/device/{0}/upload.index/partial", deviceID);
            var rq = POST(string.Empty, partialIndex, paramsToSend, true);

            // The base request object is sent directly, and its outcome is not checked.
            rq.Request();
        }
    }
}
