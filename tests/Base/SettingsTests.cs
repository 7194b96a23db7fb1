/*
 * Tests the Config store, the options pages built on it and VisibleTabsConfig. Each test writes
 * under its own temp folder, and xunit makes a new instance per test, so Dispose removes only that
 * test's files.
 */
using System;
using System.IO;
using System.Linq;
using BelsaTra.BaseServicesNet;
using IxroVex;
using ManagedConfig;
using Options;
using Xunit;

namespace VelraTix.Tests.Base
{
    public class SettingsTests : IDisposable
    {
        // An absolute "company" puts the store's file in that folder instead of under application data.
        readonly string folder = Path.Combine(Path.GetTempPath(), "cfg-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        [Fact]
        public void EveryOptionsPageListsSettingsAndOneIsSavedAcrossANewStart()
        {
            // The registrations below must run before ForPage is called; without them a page could
            // list no settings and Assert.All would fail.
            Config.Instance.Init(folder, "Tormera_options", true);
            new TormeraConfig.TormeraConfig();
            CMusicFinderConfig.Instance.RegisterConfigValues();
            CSearchMusicConfig.Instance.RegisterConfigValues();
            PostProcessingConfig.Instance.RegisterConfigValues();
            CaptureConfig.Instance.RegisterConfigValues();
            AnywhereConfig.Instance.RegisterConfigValues();
            TVProgramsConfig.Instance.RegisterConfigValues();
            Assert.All(Enum.GetValues(typeof(EOptionsPages)).Cast<EOptionsPages>(), page => Assert.NotEmpty(OptionsSetting.ForPage(page)));

            OptionsSetting duration = OptionsSetting.ForPage(EOptionsPages.UISettings).Single(s => s.Name == "TVPrograms.MinimalDuration");
            // Values are set as text and parsed into the registered type: "12" is accepted, while
            // "twelve" throws FormatException and leaves 12 stored.
            duration.Value = "12";
            Assert.Throws<FormatException>(() => duration.Value = "twelve");

            // Initializing again with the same folder and name stands in for a new start, so both
            // the typed read and the page's text must come from the saved file.
            Config.Instance.Init(folder, "Tormera_options", true);
            Assert.Equal(12, TVProgramsConfig.Instance.MinimalDuration);
            Assert.Equal("12", OptionsSetting.ForPage(EOptionsPages.UISettings).Single(s => s.Name == "TVPrograms.MinimalDuration").Value);
        }

        [Fact]
        public void GroupResetClearsEveryTabFlag()
        {
            Config.Instance.Init(folder, "Tormera_test", true);
            VisibleTabsConfig tabs = new VisibleTabsConfig(true);
            tabs.SetTabHidden("Radio", true);
            tabs.SetTabHidden("Podcast", true);
            Assert.True(tabs.GetTabHidden("Radio"));
            // A tab that was never set reads as not hidden.
            Assert.False(tabs.GetTabHidden("Wishes"));

            // The reset must clear each flag that was set, not only one.
            tabs.ResetToDefaults();
            Assert.False(tabs.GetTabHidden("Radio"));
            Assert.False(tabs.GetTabHidden("Podcast"));
        }

        [Fact]
        public void DefaultFixesTypeAndUnknownKeyIsRefused()
        {
            Config config = new Config();
            // The default 5.0 makes the key a double. The int 2 is then accepted, and 2.5 reads
            // back unrounded through GetDouble.
            config.Register("USER.Test.Rate", 5.0);
            config.Set("USER.Test.Rate", 2);
            config.Set("USER.Test.Rate", 2.5);
            Assert.Equal(2.5, config.GetDouble("USER.Test.Rate"));
            // Reading a key that was never registered throws instead of returning a default.
            Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => config.GetInt("USER.Test.Missing"));
            Assert.False(ConfigChangeEventArgs.SplitKey("NoSection", out _, out _));
        }
    }
}
