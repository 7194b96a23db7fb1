/*
 * Checks duplicate detection and the removal of one copy. makeTrack writes 40 silent MP3 frames at
 * 128 or 192 kbps and tags them through the collection itself. Two tracks share an artist and
 * title that differ only in case and a trailing space, and a third has another title. After a
 * scan, getDuplicates is asked for best-first and oldest-first order.
 * MusicOrganizerManaged.deleteFiles is then run through the
 * CytaRoCallbacks.Action_MoAskDeleteFiles question, which answers no and then yes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IxroVex;
using MOP;
using MOPComponent;
using Xunit;

namespace VelraTix.Tests.Organizer
{
    public class MusicCollectionTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "mo-test-" + Guid.NewGuid().ToString("N"));

        public MusicCollectionTests()
        {
            Directory.CreateDirectory(Path.Combine(dir, "music", "sub"));
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// A short MP3 (MPEG-1 layer III frames of silence) at the given bitrate, tagged through the collection.
        /// </summary>
        private string makeTrack(MusicCollection mo, string name, string artist, string title, int kbps)
        {
            string path = Path.Combine(dir, "music", name);
            // The bitrate index goes in the upper four bits of the header's third byte: 9 for 128
            // kbps and 11 for any other value.
            byte bitrateIndex = (byte)(kbps == 128 ? 9 : 11);
            // Integer division truncates: 144 * 128 * 1000 / 44100 = 417 bytes, and 192 kbps gives
            // 626.
            int frameLength = 144 * kbps * 1000 / 44100;
            byte[] frame = new byte[frameLength];
            frame[0] = 0xFF; frame[1] = 0xFB; frame[2] = (byte)(bitrateIndex << 4); frame[3] = 0x00;
            using (FileStream fs = File.Create(path))
                for (int i = 0; i < 40; i++) fs.Write(frame, 0, frame.Length);
            Assert.True(mo.saveTags(path, artist, title));
            return path;
        }

        [Fact]
        public void DuplicatesAreSameArtistAndTitleBestFirstAndOneIsRemoved()
        {
            MusicCollection mo = new MusicCollection(Path.Combine(dir, "store.json"));
            string low = makeTrack(mo, "low.mp3", "Band", "Song", 128);
            // This copy differs from the low one in case and a trailing space and has the higher
            // bitrate.
            string high = makeTrack(mo, "high.mp3", "band", "song ", 192);
            makeTrack(mo, "other.mp3", "Band", "Other Song", 128);
            // Back-dating the low copy makes it the oldest, so the two sort orders below disagree.
            File.SetLastWriteTime(low, new DateTime(2001, 1, 1));
            mo.MusicFolders = new List<string> { Path.Combine(dir, "music") };
            mo.scan();

            List<List<MoTrack>> best = mo.getDuplicates(DuplicatesRecodingDate.RecordingDateBest);
            Assert.Single(best);
            // Best-first puts the 192 kbps copy ahead, and the third track forms no group.
            Assert.Equal(new[] { high, low }, best[0].Select(t => t.FilePath));
            Assert.Equal(low, mo.getDuplicates(DuplicatesRecodingDate.RecordingDateOldest)[0][0].FilePath);

            // Removing one copy asks first, naming the playlists that hold it: "no" keeps it; "yes" leaves no
            // duplicates and keeps the other.
            mo.addFile(low);
            MusicOrganizerManaged organizer = new MusicOrganizerManaged(mo);
            bool yes = false;
            List<string> named = new List<string>();
            // Records the playlists named on each ask and answers with the current value of yes.
            CytaRoCallbacks.Action_MoAskDeleteFiles = ask => { named.AddRange(ask.Playlists); return yes; };
            Assert.False(organizer.deleteFiles(new List<string> { low }));
            Assert.True(File.Exists(low));
            yes = true;
            Assert.True(organizer.deleteFiles(new List<string> { low }));
            Assert.False(File.Exists(low));
            // The playlist appears twice because each of the two deleteFiles calls asked once.
            Assert.Equal(new[] { MusicCollection.Last1000PlaylistName, MusicCollection.Last1000PlaylistName }, named);
            Assert.Empty(mo.getDuplicates(DuplicatesRecodingDate.RecordingDateBest));
            Assert.Contains(mo.getTracks(), t => t.FilePath == high);
        }
    }
}
