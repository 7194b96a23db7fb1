/*
 * Finds services by protocol: one overload reports through the ServiceFound and ServiceRemoved
 * events, the other returns a list bounded by a timeout and minimum and maximum counts.
 */
using System;
using System.Collections.Generic;

namespace Network.ZeroConf
{
    public interface IServiceResolver : IDisposable
    {
        event ObjectEvent<IService> ServiceFound;
        event ObjectEvent<IService> ServiceRemoved;

        void Resolve(string protocol);

        IList<IService> Resolve(string protocol, TimeSpan timeout, int minCountServices, int maxCountServices);
    }
}
