using System;
using System.IO;
using BelsaTra.BaseServicesNet;
using Xunit;

namespace VelraTix.Tests.Start
{
    public class ConfigTests : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), "cfg-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        [Fact]
        public void SettingIsKeptAcrossANewInstance()
        {
            Config.Instance.Init(folder, "Tormera_start", true);
            var common = new TormeraConfig.TormeraConfig().getCommonConfig();
            common.setMinimizeToTray(true);
            common.setCountryCodeFromServer("de");
            common.setCountryCodeFromServer("");
            string anonymous = common.getAnonymousLoginUsername();

            Config.Instance.Init(folder, "Tormera_start", true);
            var again = new TormeraConfig.TormeraConfig().getCommonConfig();
            Assert.True(again.getMinimizeToTray());
            Assert.Equal("de", again.getCountryCodeFromServer());
            Assert.Equal(anonymous, again.getAnonymousLoginUsername());
        }
    }
}
