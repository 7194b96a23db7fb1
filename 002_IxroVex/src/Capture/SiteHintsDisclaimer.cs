namespace Capture
{
    /// <summary>
    /// The disclaimer the server sends with the site hints; empty until filled.
    /// </summary>
    public class SiteHintsDisclaimer
    {
    }
}
