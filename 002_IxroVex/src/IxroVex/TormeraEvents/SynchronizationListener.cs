/*
 * Turns asynchronous Jabber client callbacks into a blocking wait. The error handler and the
 * generic success handler record the outcome and set an auto-reset event, and WaitOperation blocks
 * on that event for up to 30 seconds. JabberClientSyncListener attaches the handlers to a client's
 * error, authenticate and disconnect events in its constructor and detaches them in Dispose, so it
 * has to exist before the operation starts. The IQ callback stores the reply and then counts as
 * success.
 */
using System;
using System.Threading;
using bedrock;
using jabber.client;
using jabber.connection;
using jabber.protocol.client;

namespace IxroVex.TormeraEvents
{
    internal abstract class SynchronizationListener : IDisposable
    {
        private const int WAIT_TIMEOUT_MS = 30000; // 30 seconds

        private readonly AutoResetEvent syncWaiter = new AutoResetEvent(false);

        private Exception lastException;

        private bool wasSuccess;

        protected ExceptionHandler errorHandler;

        protected ObjectHandler objectHandler;

        private IqCB iqCallback;

        private IQ lastIq;

        public IqCB IqCallback { get { return iqCallback; } }

        public IQ LastIq { get { return lastIq; } }

        public bool WasSuccessful { get { return wasSuccess; } }

        public Exception LastException { get { return lastException; } }


        public SynchronizationListener()
        {
            // Held in fields so that Dispose can remove the same delegate instances that were
            // added.
            this.errorHandler = TheErrorHandler;
            this.objectHandler = GenericObjectHandler;
            this.iqCallback = TheIqCallback;
        }

        /// <summary>
        /// Returns false on timeout, or when the last signal came from the error handler. A signal
        /// raised before the wait stays set, and each wait consumes one signal.
        /// </summary>
        public bool WaitOperation()
        {
            // wait for operation success or timeout (from OnError, OnAuthenticate, OnDisconnect) 
            return syncWaiter.WaitOne(WAIT_TIMEOUT_MS, false) && wasSuccess;
        }

        private void TheErrorHandler(Object sender, Exception ex)
        {
            BelsaTra.Utils.Logger.Instance().WriteLog(BelsaTra.Utils.LogLevels.logError, 
                "TheErrorHandler - received exception: " + ex.ToString());
            lastException = ex;
            wasSuccess = false;
            syncWaiter.Set();
        }

        private void GenericObjectHandler(object sender)
        {
            lastException = null;
            wasSuccess = true;
            syncWaiter.Set();
        }


        private void TheIqCallback(object sender, IQ iq, object data)
        {
            lastIq = iq;
            objectHandler(sender);
        }

        public abstract void Dispose();
    }


    internal class JabberClientSyncListener : SynchronizationListener
    {
        private JabberClient jc;

        public JabberClientSyncListener(JabberClient jc)
        {
            this.jc = jc;
            jc.OnError += this.errorHandler;
            jc.OnAuthenticate += this.objectHandler;
            // A disconnect is reported as success, so waiting for a logout also returns true.
            jc.OnDisconnect += this.objectHandler;
        }

        public override void Dispose()
        {
            jc.OnError -= this.errorHandler;
            jc.OnAuthenticate -= this.objectHandler;
            jc.OnDisconnect -= this.objectHandler;
        }
    }
}
