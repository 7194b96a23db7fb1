/*
 * The two states of a pin button: pin or unpin.
 */
namespace AutoRip
{
    public enum ePinButtonState
    {
        Pin,
        Unpin
    }
}
