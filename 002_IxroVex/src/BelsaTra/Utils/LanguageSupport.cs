using System;

namespace BelsaTra.Utils
{
    /// <summary>
    /// The language of the user interface (a code such as "de" or "en"), set at start from the config.
    /// </summary>
    public static class LanguageSupport
    {
        public static string CurrentLanguage { get; set; }

        public static bool IsCurrentLanguageGerman
        {
            get { return CurrentLanguage != null && CurrentLanguage.StartsWith("de", StringComparison.OrdinalIgnoreCase); }
        }
    }
}
