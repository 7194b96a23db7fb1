namespace jData.broadcaststream
{
    /// <summary>
    /// A position in a broadcast stream.
    /// </summary>
    public class StreamPosition
    {
        public long bytecount;
        public long bytecountLocal;
        public string characteristicSequence;
        public int pollutedPart;
        public int sequenceOffset;
        public string time;
    }
}
