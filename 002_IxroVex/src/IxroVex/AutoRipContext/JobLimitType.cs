namespace IxroVex.AutoRipContext
{
    /// <summary>
    /// The kinds of "stop after" limit a recording job can have.
    /// </summary>
    public class JobLimit
    {
        public enum eJobType
        {
            jt_None,
            jt_Data,
            jt_TrackCount,
            jt_Time,
            jt_EndTime
        }
    }
}
