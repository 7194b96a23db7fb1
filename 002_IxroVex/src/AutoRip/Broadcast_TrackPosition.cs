namespace AutoRip
{
    /// <summary>
    /// A position in a recorded stream, as reported to the server.
    /// </summary>
    public class Broadcast_TrackPosition
    {
        public long bytecount;
        public long bytecountLocal;
        public string characteristicSequence;
        public int pollutedPart;
        public int sequenceOffset;
        public long time;
    }
}
