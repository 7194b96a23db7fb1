/*
 * Kinds of capability change: Enable, Disable or Update, with Enable as 0.
 */
namespace Wishlist
{
    public enum MedialoadCapabilitiesStateChange
    {
        Enable,
        Disable,
        Update
    }
}
