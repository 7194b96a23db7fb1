using BelsaTra.Utils;
using IxroVex.TormeraServerAPI;
using System;
using System.Timers;

namespace IxroVex.TormeraSessions
{
    /// <summary>
    /// The one session with the API server: created for an account through SessionAPI, kept alive
    /// by pings, created anew when the server has forgotten it.
    /// </summary>
    public class TormeraSession
    {
        public static TormeraSession Instance { get; } = new TormeraSession();

        /// <summary>
        /// Raised after a new session exists; true when it came with a change of account.
        /// </summary>
        public event Action<bool> TormeraSessionChanged;

        private readonly object syncObj = new object();
        private readonly Timer pingTimer = new Timer { AutoReset = true };
        private ManagedInterfaces.ITormeraLoginAccount account;
        private string defaultUsername = string.Empty;
        private string defaultPassword = string.Empty;

        private TormeraSession()
        {
            pingTimer.Elapsed += onPingTimer;
        }

        /// <summary>
        /// The anonymous account's credentials; its username is the user UUID of every session.
        /// </summary>
        public void setDefaultAuthenticationData(string username, string password)
        {
            defaultUsername = username ?? string.Empty;
            defaultPassword = password ?? string.Empty;
        }

        /// <summary>
        /// Creates a session for the account (the anonymous one signs in with the default
        /// credentials). keepData continues the current session's data under the new one. True
        /// when the server gave a session.
        /// </summary>
        public bool createSessionForNewAccount(ManagedInterfaces.ITormeraLoginAccount newAccount, bool accountChanged, bool keepData)
        {
            lock (syncObj)
            {
                pingTimer.Stop();
                account = newAccount;
                SessionRequestData requestData = new SessionRequestData();
                requestData.username = newAccount.IsAnonymous ? defaultUsername : newAccount.Username;
                requestData.password = newAccount.IsAnonymous ? defaultPassword : newAccount.Password;
                requestData.user_uuid = defaultUsername;
                requestData.machine_uuid = TormeraInfo.Instance.GetUUID();
                requestData.tormera_kind = TormeraInfo.Instance.TormeraKind;
                requestData.tormera_version = TormeraInfo.Instance.AppVersion;
                requestData.language = TormeraInfo.Instance.Language;
                requestData.skin = new SessionSkinData("default", "default");
                requestData.time = TormeraServerBaseAPI.getExpectedFormatUTC(DateTime.Now);
                requestData.old_session_id = TormeraServerBaseAPI.TormeraSessionID;
                requestData.keep_data = keepData;

                SessionAPI.InitSessionResponseType responseType = SessionAPI.InitSessionResponseType.UnknownError;
                NewSessionResponseData session = SessionAPI.createSession(requestData, ref responseType);
                if (session == null)
                {
                    Logger.Instance().WriteLog(LogLevels.ERROR, "TormeraSession: no session for " + newAccount.Username + ": " + responseType);
                    return false;
                }
                TormeraServerBaseAPI.TormeraSessionID = session.session_id;
                // the server's events for this session come over the events connection
                TormeraEvents.TormeraEventsFacade.Instance?.Login(session.jid, session.session_id);
                if (session.timeout > 0)
                {
                    // pings twice per timeout
                    pingTimer.Interval = session.timeout * 500.0;
                    pingTimer.Start();
                }
            }
            TormeraSessionChanged?.Invoke(accountChanged);
            return true;
        }

        private void onPingTimer(object sender, ElapsedEventArgs e)
        {
            if (SessionAPI.pingCurrentSession(TormeraServerBaseAPI.getExpectedFormatUTC(DateTime.Now)) == SessionAPI.PingResponseType.NeedNewSession && account != null)
            {
                createSessionForNewAccount(account, false, false);
            }
        }
    }
}
