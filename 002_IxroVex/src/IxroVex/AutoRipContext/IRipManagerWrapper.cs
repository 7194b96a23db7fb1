namespace IxroVex.AutoRipContext
{
    /// <summary>
    /// Makes the recorders of streams.
    /// </summary>
    public interface IRipManagerWrapper
    {
        IRippingWrapper CreateRippingWrapper(RTRippingItem item);
    }
}
