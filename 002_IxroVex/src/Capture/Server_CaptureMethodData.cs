/*
 * Plain data holders for capture methods and sites. The method is fixed at construction, and the
 * text, help and site settings are public fields that default to empty strings, false or an empty
 * browser list.
 */
namespace Capture
{
    using System.Collections.Generic;
    using ManagedInterfaces;

    public class Server_CaptureMethodData
    {
        public Server_CaptureMethodData(CaptureSessionMethod method)
        {
            Method = method;
        }

        public CaptureSessionMethod Method { get; private set; }

        public string Text1 = string.Empty;

        public string HelpSection1 = string.Empty;

        public string HelpSection2 = string.Empty;

        public string HelpSection3 = string.Empty;
    }

    public class Server_CaptureSiteData : Server_CaptureMethodData
    {
        /// <summary>
        /// Name, url and source key come from the constructor; the remaining site fields keep their
        /// defaults until a caller sets them.
        /// </summary>
        public Server_CaptureSiteData(string name, string url, CaptureSessionMethod method, string sourceKey)
            : base(method)
        {
            Name = name;
            Url = url;
            SourceKey = sourceKey;
        }

        public string Url = string.Empty;

        public string Name = string.Empty;

        public string SourceKey = string.Empty;

        public string GroupName = string.Empty;

        public ManagedInterfaces.MovieNameQuality MovieNameQuality;

        public bool EnableHighSpeedHooking = false;

        public bool HideInitialTagsDialog;

        public List<SiteHintBrowser> Browsers = new List<SiteHintBrowser>();

        public bool AudiobooksAvailable = false;

        public SiteHintPlayerType PlayerType;

        public string PlayerName = string.Empty;
    }
}
