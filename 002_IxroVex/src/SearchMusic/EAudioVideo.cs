/*
 * Explicit values 0 to 2 selecting audio, video or both.
 */
namespace SearchMusic
{
    public enum EAudioVideo { AUDIO = 0, VIDEO = 1, ALL = 2 };
}
