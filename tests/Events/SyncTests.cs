using System;
using System.IO;
using System.Linq;
using IxroVex.TormeraSync;
using IxroVex.TormeraSync.GenericSync;
using ManagedInterfaces;
using ServerStandIn;
using Xunit;

namespace VelraTix.Tests.Events
{
    public class SyncTests
    {
        class Account : ITormeraLoginAccount
        {
            public string Username { get { return "syncuser"; } }
            public string Password { get { return "secret"; } }
            public bool IsAnonymous { get { return false; } }
            public string AuthenticationHeader { get { return "Authorization: Basic c3luY3VzZXI6c2VjcmV0"; } }
            public string BaseUrl { get; set; }
        }

        class Listener : ISyncCollectionListener
        {
            public int Calls;
            public void ItemListModified(ISyncCollection modifiedSyncCollection) { Calls++; }
        }

        [Fact]
        public void LocalChangeIsUploadedAndRemoteChangeMerged()
        {
            var server = new StandInServer();
            server.Start(EventsTests.FreePort());
            string dir = Path.Combine(Path.GetTempPath(), "synctest-" + Guid.NewGuid().ToString("N"));
            try
            {
                var account = new Account { BaseUrl = server.BaseUrl };
                var first = new PlaylistsCollection(null, Path.Combine(dir, "a"), "dev-a", null, null);
                var second = new PlaylistsCollection(null, Path.Combine(dir, "b"), "dev-b", null, null);
                var listener = new Listener();
                second.AddListener(listener);
                first.OnLoginStateChange(account, false);
                second.OnLoginStateChange(account, false);

                first.Add(new PlaylistDescription { Name = "Road" });
                first.Synchronize();
                second.Synchronize();
                PlaylistDescription received = second.ItemsFromList(string.Empty).Single();
                Assert.Equal("Road", received.Name);
                Assert.Equal(1, listener.Calls);

                received.Name = "Road trip";
                second.Modified(received);
                second.Synchronize();
                first.Synchronize();
                Assert.Equal("Road trip", first.ItemsFromList(string.Empty).Single().Name);
                Assert.Equal(received.GetUUID(), first.ItemsFromList(string.Empty).Single().GetUUID());

                var reloaded = new PlaylistsCollection(null, Path.Combine(dir, "a"), "dev-a", null, null);
                reloaded.Init();
                Assert.Equal("Road trip", reloaded.ItemsFromList(string.Empty).Single().Name);
            }
            finally
            {
                server.Stop();
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }
    }
}
