/*
 * Checks that, under default Anywhere settings, sharing serves a file only for a connection id
 * that was first posted to the distribution servlet. The test builds a music folder in a temporary
 * directory and scans it into a MusicCollection. It points DistributionServerURL at the shared
 * fixture's server and starts TormeraShareWrapper over the collection. It then downloads the file
 * for one announced connection and one unannounced connection. Dispose deletes the temporary
 * directory after each test.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using IxroVex;
using ManagedConfig;
using MOPComponent;
using VelraTix.Tests.Api;
using Xunit;

namespace VelraTix.Tests.Network
{
    /// <summary>
    /// Tests in this collection share one StandInFixture and xUnit does not run them in parallel.
    /// </summary>
    [Collection("server stand-in")]
    public class AnywhereTests : IDisposable
    {
        private readonly StandInFixture standIn;
        private readonly string dir = Path.Combine(Path.GetTempPath(), "anywhere-" + Guid.NewGuid().ToString("N"));

        public AnywhereTests(StandInFixture standIn)
        {
            this.standIn = standIn;
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void DefaultSettingsServeASharedFileOnlyToATransferTheDistributionServerConfirmed()
        {
            string music = Path.Combine(dir, "music");
            Directory.CreateDirectory(music);
            // 70000 bytes with the pattern i mod 256, so a truncated or reordered download fails
            // the equality check.
            byte[] content = Enumerable.Range(0, 70000).Select(i => (byte)i).ToArray();
            File.WriteAllBytes(Path.Combine(music, "song.mp3"), content);
            MusicCollection mo = new MusicCollection(Path.Combine(dir, "store.json"));
            mo.MusicFolders = new List<string> { music };
            Assert.True(mo.scan());

            // The values are registered and then reset, so the test runs on the defaults its name
            // refers to.
            AnywhereConfig.Instance.RegisterConfigValues();
            AnywhereConfig.Instance.ResetToDefaults();
            string distribution = standIn.Server.BaseUrl + "ShareHub/DistributionServlet";
            AnywhereConfig.Instance.DistributionServerURL = distribution;

            TormeraShareWrapper share = new TormeraShareWrapper(mo);
            Assert.True(share.startSharing());
            try
            {
                // The connection id is appended per request; only c1 is announced below.
                string url = share.ServerUrl + "?shareid=s1&fileid=0&connectionid=";
                using (WebClient web = new WebClient())
                {
                    // The device announces its transfer to the distribution server, then fetches the file.
                    web.UploadValues(distribution, new NameValueCollection { { "connectionid", "c1" } });
                    Assert.Equal(content, web.DownloadData(url + "c1"));
                    // A transfer no device announced gets an empty answer once the wait is over.
                    Assert.Empty(web.DownloadData(url + "c2"));
                }
            }
            finally
            {
                // Runs in finally so the share server is stopped even when an assertion fails.
                share.stopSharing();
            }
        }
    }
}
