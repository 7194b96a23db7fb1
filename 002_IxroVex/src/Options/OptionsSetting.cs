using System.Collections.Generic;
using BelsaTra.BaseServicesNet;
using IxroVex;
using ManagedInterfaces;

namespace Options
{
    /// <summary>
    /// One setting of an options page: a registered key of the settings store, shown and edited as
    /// text. A new value is saved through the store, which converts it to the key's type and throws
    /// (FormatException, OverflowException) for a value it refuses; the stored value then stays.
    /// </summary>
    public class OptionsSetting : BindableObject
    {
        /// <summary>
        /// The keys each page shows, as a regular expression over the registered keys: the sections
        /// of its area's config classes.
        /// </summary>
        private static readonly Dictionary<EOptionsPages, string> pageKeys = new Dictionary<EOptionsPages, string>()
        {
            { EOptionsPages.General, @"^USER\.Common\.(?!HttpProxy$)" },
            { EOptionsPages.Network, @"^(MACHINE\.(Servers|CaptureBackend)\.|USER\.Common\.HttpProxy$)" },
            { EOptionsPages.RadioAndWish, @"^USER\.(AutoRip|RTUserSettings|WishlistJobSettings|WishlistJobLimits)\." },
            { EOptionsPages.SearchPlugins, @"^USER\.MVR_Settings\." },
            { EOptionsPages.ConvertProcess, @"^USER\.PostProcessing\." },
            { EOptionsPages.OutputAndMO, @"^USER\.Podcast\." },
            { EOptionsPages.DRM, @"^USER\.TB_Capture\.(?!\w*Audio)" },
            { EOptionsPages.Anywhere, @"^(USER|MACHINE)\.Anywhere_Settings\." },
            { EOptionsPages.UISettings, @"^USER\.(VisibleTabs|TVPrograms)\." },
            { EOptionsPages.AudioRecording, @"^USER\.TB_Capture\.\w*Audio" }
        };

        public static List<OptionsSetting> ForPage(EOptionsPages page)
        {
            List<OptionsSetting> settings = new List<OptionsSetting>();
            foreach (string key in Config.Instance.Keys(pageKeys[page]))
                settings.Add(new OptionsSetting(key));
            return settings;
        }

        private OptionsSetting(string key)
        {
            Key = key;
            string section, entry;
            ConfigChangeEventArgs.SplitKey(key, out section, out entry);
            Name = entry;
        }

        public string Key { get; private set; }

        /// <summary>
        /// The key without its section ("TVPrograms.MinimalDuration").
        /// </summary>
        public string Name { get; private set; }

        public string Value
        {
            get { return Config.Instance.GetString(Key); }
            set
            {
                Config.Instance.Set(Key, value);
                Notify("Value");
            }
        }
    }
}
