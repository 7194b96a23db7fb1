/*
 * Process-wide singleton that keeps one Tormera-Events login alive. InitInstance creates it once.
 * In notifier mode nothing is set up and each public call returns at once, with Login and Connect
 * reporting true. Otherwise Login builds LoginData, and Connect logs in through the connection
 * while holding a monitor on aeConnection, skipping the login when the same data is already logged
 * in. Connect then starts a 30-second timer whose callback reconnects with the stored loginData
 * after a drop. Logout stops the timer and clears loginData, which ends reconnection, and sequence
 * gaps from the message handler are re-raised as EventsSequenceNumberMismatch.
 */
using System;
using System.Threading;
using System.Timers;
using ManagedInterfaces;
using BelsaTra.BaseServices.DebugUtils;
using BelsaTra.Utils;
using Timer = System.Timers.Timer;


/**
 * Tormera-Events namespace contains all code related to Tormera-Events which are based on the Jabber protocol. */
namespace IxroVex.TormeraEvents
{
    public class TormeraEventsFacade
    {
        /// <summary>
        /// Null until InitInstance runs. Later InitInstance calls only log a warning, so the config
        /// and mode from the first call stay.
        /// </summary>
        private static TormeraEventsFacade instance;

        private readonly string configNetworkHost;

        private readonly TormeraEventsConnection aeConnection;

        private readonly MessageNotificationsHandler messageNotificationsHandler;

        /// <summary>
        /// Non-null while a login is wanted, and ReconnectIfDisconnected only acts then.
        /// </summary>
        private LoginData loginData;
        private readonly Timer jabberConnectionCheckTimer;

        private readonly bool tormeraNotifier;

        public static TormeraEventsFacade Instance
        {
            get { return instance; }
        }

        public static void InitInstance(ICommonConfig config, bool tormeraNotifier)
        {
            if (instance == null)
            {
                instance = new TormeraEventsFacade(config, tormeraNotifier);
            }
            else
                BelsaTra.Utils.Logger.Instance().WriteLog(LogLevels.logWarn, "TormeraEvents - TormeraEventsConnector already initialized!");
        }

        public event Action EventsSequenceNumberMismatch;

        private TormeraEventsFacade(ICommonConfig config, bool tormeraNotifier)
        {
            this.tormeraNotifier = tormeraNotifier;
            if (tormeraNotifier)
            {
                // In notifier mode the fields stay unset, which is why every public member checks
                // tormeraNotifier first.
                return;
            }
            configNetworkHost = config.getTormeraEventsNetworkHost();
            XmppConnection.XmppEncryption = config.getXmppEncriptionEnabled();
            // The handler's mismatch callback is then bound to a private method that reads
            // EventsSequenceNumberMismatch at call time, so subscribers added later still get the
            // event.
            messageNotificationsHandler = new MessageNotificationsHandler();
            // pass "Event Sequence Number Mismatch" event
            messageNotificationsHandler.OnEventsSequenceNumberMismatch = OnEventsSequenceNumberMismatch;
            aeConnection = new TormeraEventsConnection(messageNotificationsHandler.MessagesListener);
            loginData = null;
            jabberConnectionCheckTimer = new Timer();
            jabberConnectionCheckTimer.Interval = 30000; // 30 seconds
            jabberConnectionCheckTimer.Elapsed += ReconnectIfDisconnected;
        }

        public bool Login(string fullJid, string sessionId)
        {
            if (tormeraNotifier)
            {
                return true;
            }
            using (new ScopedTraceNET("TormeraEventsFacade.Login"))
            {
                // Set before the login data is checked, so the handler filters by the new session
                // even when build fails.
                messageNotificationsHandler.TormeraSessionId = sessionId;
                LoginData newLoginData = LoginData.build(fullJid, sessionId, configNetworkHost);
                if (newLoginData == null)
                {
                    BelsaTra.Utils.Logger.Instance().WriteLog(LogLevels.logError, "TormeraEvents.Login - BROKEN login data");
                    // Broken data also ends any previous login and stops the timer.
                    Logout();
                    loginData = null;
                    return false;
                }

                return Connect(newLoginData);
            }
        }

        private bool Connect(LoginData newLoginData)
        {
            if (tormeraNotifier)
            {
                return true;
            }
            using (new ScopedTraceNET("TormeraEventsFacade.Connect"))
            {
                String point = newLoginData.ToString();
                BelsaTra.Utils.Logger.Instance().WriteLog(LogLevels.logDEBUG, "TormeraEvents.Connect - logging in: " + point);
                bool success = false;
                // This monitor serializes Connect, Logout and the timer callback. It is reentrant,
                // so the Logout call below and the Connect call from ReconnectIfDisconnected
                // re-enter it on the same thread.
                Monitor.Enter(aeConnection);
                try
                {
                    // Equals returns false when loginData is null, so the first login always takes
                    // the else branch.
                    if (aeConnection.IsLoggedIn() && newLoginData.Equals(loginData))
                    {
                        success = true;
                    }
                    else
                    {
                        Logout();
                        // Stored before the attempt, so the timer retries a failed login with the
                        // same data.
                        loginData = newLoginData;
                        success = aeConnection.Login(newLoginData);
                        if (success)
                        {
                            TormeraInfo.Instance.JabberId = aeConnection.getJID();
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(aeConnection);
                }
                if (success)
                {
                    BelsaTra.Utils.Logger.Instance().WriteLog(LogLevels.logDEBUG, "TormeraEvents.Connect - logged in OK, fullJid: " + point);
                }
                else
                {
                    BelsaTra.Utils.Logger.Instance()
                        .WriteLog(LogLevels.logError, "TormeraEvents.Connect - FAILED to login! - " + point);
                }
                // Started on failure as well, which is what makes a failed login retried every 30
                // seconds.
                jabberConnectionCheckTimer.Start();
                return success;
            }
        }

        public void Logout()
        {
            if (tormeraNotifier)
            {
                return;
            }
            using (new ScopedTraceNET("TormeraEventsFacade.Logout"))
            {
                // Stopped before the lock is taken, which keeps later ticks from reconnecting.
                jabberConnectionCheckTimer.Stop();
                Monitor.Enter(aeConnection);
                try
                {
                    if (loginData != null)
                    {
                        aeConnection.Logout();
                        loginData = null;
                    }
                }
                finally
                {
                    Monitor.Exit(aeConnection);
                }
            }
        }

        private void ReconnectIfDisconnected(object sender, ElapsedEventArgs e)
        {
            if (InternetStatus.Instance.NoInternetAvailable)
            {
                // no Internet, don't even try
                return;
            }
            bool needReconnect = false;
            bool result = false;
            // System.Timers ticks run on pool threads. TryEnter makes a tick give up, rather than
            // pile up, when Login, Logout or another tick holds the lock.
            if (Monitor.TryEnter(aeConnection))
            {
                try
                {
                    if (loginData != null)
                    {
                        // Example: with loginData set and the connection dropped, needReconnect is
                        // true, and Connect logs in again and restarts the timer.
                        needReconnect = !aeConnection.IsLoggedIn();
                        if (needReconnect)
                        {
                            result = Connect(loginData);
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(aeConnection);
                }
            }

            if (needReconnect)
            {
                String point = loginData.ToString();
                if (result)
                {
                    BelsaTra.Utils.Logger.Instance().WriteLog(LogLevels.logDEBUG, "TormeraEvents.ReconnectIfDisconnected - Reconnected OK: " + point);
                }
                else
                {
                    BelsaTra.Utils.Logger.Instance().WriteLog(LogLevels.logWarn, "TormeraEvents.ReconnectIfDisconnected - FAILED to reconnect: " + point);
                }
            }
        }

        /// <summary>
        /// Ignored in notifier mode, where no handler exists.
        /// </summary>
        public void AddMessageListener(string functionality, string resourceId, MessageEventDelegate listener)
        {
            if (tormeraNotifier)
            {
                return;
            }
            messageNotificationsHandler.AddMessageListener(functionality, resourceId, listener);
        }

        /// <summary>
        /// Stores the callback in the handler, and calling this again replaces the previous
        /// callback.
        /// </summary>
        public void setGetLocalTracksEventsListener(Action<jData.events.GetMultipleLocalTracks> action)
        {
            if (tormeraNotifier)
            {
                return;
            }
            messageNotificationsHandler.OnGetLocalTracks = action;
        }

        public void RemoveMessageListener(string functionality, string resourceId, MessageEventDelegate listener)
        {
            if (tormeraNotifier)
            {
                return;
            }
            messageNotificationsHandler.RemoveMessageListener(functionality, resourceId, listener);
        }

        /// <summary>
        /// Raises the public event only when someone has subscribed. It runs from the handler's
        /// sequence check, on the thread that called MessagesListener.
        /// </summary>
        private void OnEventsSequenceNumberMismatch()
        {
            if (EventsSequenceNumberMismatch != null)
            {
                EventsSequenceNumberMismatch();
            }
        }
    }
}
