/*
 * Generic one-argument event delegate, used by the service resolver's found and removed events.
 */
namespace Network.ZeroConf
{
    public delegate void ObjectEvent<T>(T item);
}
