using System.Collections.Generic;

namespace AutoRip
{
    /// <summary>
    /// Recording parameters of a stream given by the server: the URLs it can be read from and how
    /// tracks are cut.
    /// </summary>
    public class ExtendedStreamData
    {
        public List<string> mirrorUrlList = new List<string>();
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
