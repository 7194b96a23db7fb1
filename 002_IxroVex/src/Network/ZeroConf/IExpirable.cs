/*
 * Time-to-live contract: an item reports Ttl and IsOutDated and takes a new ttl through Renew.
 */
namespace Network.ZeroConf
{
    public interface IExpirable
    {
        bool IsOutDated { get; }

        uint Ttl { get; }

        void Renew(uint ttl);
    }
}
