/*
 * The two states of the manual recording button: start or stop.
 */
namespace AutoRip
{
    public enum EnumManualRipButtonState
    {
        STATE_START,
        STATE_STOP
    }
}
