using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using IxroVex;
using ManagedConfig;
using MOPComponent;
using Xunit;

namespace VelraTix.Tests.Network
{
    public class AnywhereTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "anywhere-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void SharedFileIsDownloadedByItsIdOnceTheTransferIsConfirmed()
        {
            string music = Path.Combine(dir, "music");
            Directory.CreateDirectory(music);
            byte[] content = Enumerable.Range(0, 70000).Select(i => (byte)i).ToArray();
            File.WriteAllBytes(Path.Combine(music, "song.mp3"), content);
            MusicCollection mo = new MusicCollection(Path.Combine(dir, "store.json"));
            mo.MusicFolders = new List<string> { music };
            Assert.True(mo.scan());

            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            AnywhereConfig.Instance.RegisterConfigValues();
            AnywhereConfig.Instance.LocalHTTPServerPort = port.ToString();

            TormeraShareWrapper share = new TormeraShareWrapper(mo);
            Assert.True(share.startSharing());
            try
            {
                string url = "http://" + IPAddress.Loopback + ":" + port + "/?shareid=s1&connectionid=";
                share.ConfirmTransfer("c1");
                share.ConfirmTransfer("c2");
                using (WebClient web = new WebClient())
                {
                    Assert.Equal(content, web.DownloadData(url + "c1&fileid=0"));
                    // An id that names no shared file gets an empty answer.
                    Assert.Empty(web.DownloadData(url + "c2&fileid=7"));
                }
            }
            finally
            {
                share.stopSharing();
            }
        }
    }
}
