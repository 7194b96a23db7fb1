/*
 * A managed COM declaration of the network list manager interface and its bit-mask enums, used to
 * query connectivity through interop.
 */
using System;
using System.Runtime.InteropServices;

namespace IxroVex
{
    /// <summary>
    /// The Guid is the interface ID that COM matches on. Because the interface is dual, members map
    /// to vtable slots in declaration order after IDispatch, so reordering or inserting members
    /// breaks calls.
    /// </summary>
    [Guid("DCB00000-570F-4A9B-8D69-199FDBA5723B")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    internal interface INetworkListManager
    {
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        object GetNetworks(NLM_ENUM_NETWORK Flags);

        [DispId(2)]
        [return: MarshalAs(UnmanagedType.Interface)]
        object GetNetwork(Guid gdNetworkId);

        [DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        object GetNetworkConnections();

        [DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        object GetNetworkConnection(Guid gdNetworkConnectionId);

        [DispId(5)]
        bool IsConnectedToInternet { get; }

        [DispId(6)]
        bool IsConnected { get; }

        [DispId(7)]
        NLM_CONNECTIVITY GetConnectivity();
    }

    /// <summary>
    /// The bits combine. For example, IPv4 internet plus IPv6 local access is 0x0040 | 0x0200 =
    /// 0x0240, so test with (value &amp; NLM_CONNECTIVITY_IPV4_INTERNET) != 0 rather than with
    /// equality.
    /// </summary>
    internal enum NLM_CONNECTIVITY
    {
        NLM_CONNECTIVITY_DISCONNECTED = 0x0000,
        NLM_CONNECTIVITY_IPV4_NOTRAFFIC = 0x0001,
        NLM_CONNECTIVITY_IPV6_NOTRAFFIC = 0x0002,
        NLM_CONNECTIVITY_IPV4_SUBNET = 0x0010,
        NLM_CONNECTIVITY_IPV4_LOCALNETWORK = 0x0020,
        NLM_CONNECTIVITY_IPV4_INTERNET = 0x0040,
        NLM_CONNECTIVITY_IPV6_SUBNET = 0x0100,
        NLM_CONNECTIVITY_IPV6_LOCALNETWORK = 0x0200,
        NLM_CONNECTIVITY_IPV6_INTERNET = 0x0400
    }

    /// <summary>
    /// NLM_ENUM_NETWORK_ALL = 0x03 is CONNECTED (0x01) | DISCONNECTED (0x02).
    /// </summary>
    internal enum NLM_ENUM_NETWORK
    {
        NLM_ENUM_NETWORK_CONNECTED = 0x01,
        NLM_ENUM_NETWORK_DISCONNECTED = 0x02,
        NLM_ENUM_NETWORK_ALL = 0x03
    }
}
