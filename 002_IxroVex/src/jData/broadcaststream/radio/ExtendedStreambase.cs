/*
 * Plain data that the StartListen event carries when the server asks a client to record a stream;
 * it holds public fields only and checks none of its values.
 */
using System.Collections.Generic;

namespace jData.broadcaststream.radio
{
    /// <summary>
    /// Recording parameters of a stream.
    /// </summary>
    public class ExtendedStreambase
    {
        public string streamUID;
        public List<string> mirrors;
        public string fingerprintSecret;
        public bool fingerprintRecording;
        public int silenceLength;
        public int offsetFromTagChange;
        public int preSearchWindowSize;
        public int postSearchWindowSize;
        public int prePad;
        public int postPad;
    }
}
