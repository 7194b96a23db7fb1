using IxroVex.TormeraServerAPI;
using System;
using System.Security.Cryptography;
using System.Text;

namespace IxroVex.TormeraSessions
{
    /// <summary>
    /// A named account, or the anonymous one (its name is the anonymous UUID, its password the hash
    /// of that UUID). Sync requests authenticate with it against the API server's sync storage.
    /// </summary>
    public class TormeraLoginAccount : ManagedInterfaces.ITormeraLoginAccount
    {
        public TormeraLoginAccount(string username, string password, bool isAnonymous, ManagedInterfaces.ICommonConfig commonConfig)
        {
            Username = username ?? string.Empty;
            Password = password ?? string.Empty;
            IsAnonymous = isAnonymous;
        }

        public string Username { get; private set; }

        public string Password { get; private set; }

        public bool IsAnonymous { get; private set; }

        /// <summary>
        /// "Authorization: Basic base64(username:password)".
        /// </summary>
        public string AuthenticationHeader
        {
            get { return "Authorization: Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(Username + ":" + Password)); }
        }

        /// <summary>
        /// http://{API server}/sync/1.0/
        /// </summary>
        public string BaseUrl
        {
            get { return TormeraServerBaseAPI.CreateHttpBuilder().Uri.AbsoluteUri + "sync/1.0/"; }
        }

        /// <summary>
        /// Password of the anonymous account: the SHA-1 of its UUID as lower-case hex.
        /// </summary>
        public static string getHashForUUID(string uuid)
        {
            using (SHA1 sha1 = SHA1.Create())
            {
                byte[] hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(uuid ?? string.Empty));
                return BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
            }
        }
    }
}
