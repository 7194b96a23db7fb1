/*
 * Channel source kinds with explicit values; ecsUnknown is 0 and so the default.
 */
namespace MusicTelevision
{
    public enum eChannelSource { ecsUnknown = 0, ecsWmv = 1, ecsFlash = 2 };
}
