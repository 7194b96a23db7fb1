using System;
using System.Security.Cryptography;
using System.Text;

namespace IxroVex
{
    /// <summary>
    /// Who this program is to the servers: version and language (set at start), kind and machine id.
    /// </summary>
    public class TormeraInfo
    {
        public static TormeraInfo Instance { get; } = new TormeraInfo();

        public string AppVersion { get; set; } = string.Empty;

        public string Language { get; set; } = string.Empty;

        public string JabberId { get; set; } = string.Empty;

        /// <summary>
        /// File version of the installed capture backend; empty when none is installed.
        /// </summary>
        public string CaptureBackendVersion { get; set; } = string.Empty;

        /// <summary>
        /// The StashPC edition (set at start from the configuration); a change raises no notification.
        /// </summary>
        public bool IsStashPC { get; set; }

        /// <summary>
        /// The StashPC edition rips radio without the server limit.
        /// </summary>
        public bool IsStashUnlimitedRipping { get; set; }

        public string TormeraKind
        {
            get { return "VelraTix"; }
        }

        /// <summary>
        /// Stable id of this machine: the MD5 of its name, written as a Guid.
        /// </summary>
        public string GetUUID()
        {
            using (MD5 md5 = MD5.Create())
            {
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName))).ToString();
            }
        }
    }
}
