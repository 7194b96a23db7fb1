/*
 * Runs TormeraUpdater against the StandInFixture server. The update URL points at the server's
 * MetaWebExInterface.dll, the updater installs it under a per-test temp folder, and the test
 * checks the installed path, the file and its version. Dispose deletes that folder.
 */
using System;
using System.IO;
using BelsaTra.BaseServicesNet;
using ManagedInterfaces;
using VelraTix.Tests.Api;
using Xunit;

namespace VelraTix.Tests.Start
{
    public class UpdaterTests : IClassFixture<StandInFixture>, IDisposable
    {
        /// <summary>
        /// A new GUID per test instance, in "N" format (32 hex digits, no hyphens), keeps each
        /// run's folder apart.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "upd-" + Guid.NewGuid().ToString("N"));
        readonly StandInFixture standIn;

        public UpdaterTests(StandInFixture standIn)
        {
            this.standIn = standIn;
        }

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        /// <summary> The program's configuration with its data and temp folders under the test's folder. </summary>
        class Config4Test : TormeraConfig.TormeraConfig, ITormeraConfig
        {
            class Common : TormeraConfig.CommonConfig, ICommonConfig
            {
                public string Folder;
                /// <summary>
                /// These methods hide the base ones with new, but Common lists ICommonConfig again,
                /// so calls through the interface reach these and return paths under the test
                /// folder.
                /// </summary>
                public new string getCommonAppDataPath() { return Folder; }
                public new string getTempFolder() { return Path.Combine(Folder, "temp"); }
            }

            readonly Common common;

            public Config4Test(string folder) { common = new Common { Folder = folder }; }

            /// <summary>
            /// Listing ITormeraConfig again maps the interface's getCommonConfig to this method, so
            /// the updater gets the test's Common.
            /// </summary>
            public new ICommonConfig getCommonConfig() { return common; }
        }

        [Fact]
        public void UpdaterInstallsTheBackendFromTheServerAndFindsIt()
        {
            Config.Instance.Init(folder, "Tormera_updater", true);
            var config = new Config4Test(folder);
            Config.Instance.Set(TormeraConfig.CaptureBackendConfig.key_UpdateUrl, standIn.Server.BaseUrl + "CaptureBackend/MetaWebExInterface.dll");
            var updater = new TormeraUpdater();
            updater.Init(config);

            updater.InstallUpdates(false);

            string path = updater.GetInstalledAssemblyPath("MetaWebExInterface");
            Assert.Equal(Path.Combine(folder, "CaptureBackend", "MetaWebExInterface.dll"), path);
            Assert.True(File.Exists(path));
            Assert.Equal(CaptureBackendUpdater.MinRequiredInterfaceVersion, updater.GetInstalledAssemblyVersion("MetaWebExInterface"));
            // An assembly the updater did not install gives an empty string, not null.
            Assert.Equal("", updater.GetInstalledAssemblyPath("IxroVex"));
        }
    }
}
