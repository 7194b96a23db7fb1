namespace Capture
{
    using System.Collections.Generic;

    /// <summary>
    /// The recording method or site the user chose for a session; IsMethod tells a generic method
    /// apart from a site hint.
    /// </summary>
    public class CaptureSessionInfo
    {
        public string SiteSourceKey { get; set; }
        public string SiteName { get; set; }
        public string GroupName { get; set; }
        public ManagedInterfaces.MovieNameQuality MovieNameQuality { get; set; }
        public bool IsMethod { get; set; }
        public SiteHintPlayerType PlayerType { get; set; }
        public List<SiteHintBrowser> Browsers { get; set; }
    }
}
