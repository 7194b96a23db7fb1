// Stands in for jabber-net (XMPP client library), which no package registry serves:
// bedrock.ExceptionHandler and bedrock.ObjectHandler, the handler types of JabberClient's events.
using System;

namespace bedrock
{
    /// <summary>Raised with the exception that broke the connection or the login.</summary>
    public delegate void ExceptionHandler(object sender, Exception ex);

    /// <summary>Raised with the client that authenticated or disconnected.</summary>
    public delegate void ObjectHandler(object sender);
}
