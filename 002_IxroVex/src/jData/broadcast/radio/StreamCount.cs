namespace jData.broadcast.radio
{
    /// <summary>
    /// Answer to a station count request.
    /// </summary>
    public class StreamCount
    {
    }
}
