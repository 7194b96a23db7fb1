/*
 * Describes a browser by name and by installed, default and protected flags; derived classes
 * implement opening a url.
 */
namespace Capture
{
    using BelsaTra.Utils;

    public abstract class SiteHintBrowser
    {
        public abstract bool Launch(string url);

        public string Name { get; set; }

        public bool IsInstalled { get; set; }

        public bool IsDefault { get; set; }

        public bool IsProtected { get; set; }
    }
}
