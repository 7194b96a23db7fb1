namespace AutoRip
{
    /// <summary>
    /// The mass recording button: start offered, stop offered, and the running states.
    /// </summary>
    public enum EnumRippingButtonState
    {
        STATE_START_CONTINUOUS,
        STATE_STOP,
        EnumRippingButtonState_Active,
        EnumRippingButtonState_Passive,
        EnumRippingButtonState_SoftStop
    }
}
