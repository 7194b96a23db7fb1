namespace IxroVex.AutoRipContext
{
    /// <summary>
    /// A favorite station as kept in sync across the user's devices.
    /// </summary>
    public class SynchronizedStation
    {
    }
}
