using System;

using System.Windows;
using Microsoft.Win32;

using jData.events.mediaload;
using Dialog_API;
using IxroVex;
using jData.events;

namespace IxroVex.TormeraEvents
{
	/// <summary>
    /// Delegate for TormeraAPI events. Can be called by a function of custom type
    /// </summary>
    public delegate void MessageEventDelegate(TormeraAPIEventBase tormeraEvent);

    /// <summary>
    /// Delegate for messages relayed by the xmpp connection.
    /// </summary>
    public delegate void MessageListener(string fromJid, string messageBody);
}
