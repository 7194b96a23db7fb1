namespace AutoRip
{
    /// <summary>
    /// Parallel stations and bandwidth (kbit/s) allowed to automatic recording and to wish hunting.
    /// </summary>
    public interface IRipperManagerLimits
    {
        void Set_AutoRip_Limits(int maxRippingThreads, int maxBandwidth);

        void Set_WishHunting_Limits(int maxRippingThreads, int maxBandwidth);
    }
}
