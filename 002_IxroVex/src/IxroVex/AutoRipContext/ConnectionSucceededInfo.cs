/*
 * Carries the details of a successful stream connection: the values
 * NotifyBroadcastStreamConnectionSucceeded sends, without its request number, plus the
 * isWishHuntingConnection flag.
 */
using System.Net.NetworkInformation;

namespace IxroVex.AutoRipContext
{
    public class ConnectionSucceededInfo
    {
        public string streamUId; 
        public string mirrorUrl;
        public string icyHeader;
        public long timeStamp;
        public AutoRip.WishTrackChange wishTrack;  
         
        public bool isWishHuntingConnection;
        /// <summary>
        /// Leaves every field at its default, for callers that set the fields one by one.
        /// </summary>
        public ConnectionSucceededInfo()
        {
        }

        public ConnectionSucceededInfo(string streamUId, string mirrorUrl, string icyHeader, long timeStamp, AutoRip.WishTrackChange wishTrack, bool isWishHunting)
        {
            this.streamUId = streamUId;
            this.mirrorUrl = mirrorUrl;
            this.icyHeader = icyHeader;
            this.timeStamp = timeStamp;
            this.wishTrack = wishTrack;
            isWishHuntingConnection = isWishHunting;
        }
    }
}
