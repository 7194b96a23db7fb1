/*
 * Holds one station stream as the server describes it, identified both by string UIDs and by a
 * numeric streamID, with a list of genres.
 */
using System.Collections.Generic;

namespace jData.broadcast.radio
{
    /// <summary>
    /// A station stream.
    /// </summary>
    public class Stream
    {
        public string streamUID;
        public string stationUID;
        public int streamID;
        public string name;
        public string web;
        public int bitrate;
        public string streamType;
        public List<string> genres;
        public string logo;
        public string flag;
    }
}
