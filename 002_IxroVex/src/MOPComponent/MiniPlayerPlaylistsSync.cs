using System;
using System.Collections.Generic;
using System.Linq;
using BelsaTra.Utils;
using IxroVex.TormeraSync;

namespace MOPComponent
{
    /// <summary>
    /// Keeps the mini player's playlists (the music collection's) and the synchronized ones alike,
    /// by name: the collection's last playlist with the LastPlaylistSynchronizer, the others with the
    /// PlaylistsSynchronizer. What changed on one side since the last comparison goes to the other: a
    /// list new on one side is made on the other, a list gone from one side goes from the other, and
    /// changed tracks replace the other side's (the local ones when both changed). Before the first
    /// comparison and after an account change the two sides are joined instead.
    /// </summary>
    public class MiniPlayerPlaylistsSync : IPlaylistSynchronizerNotifier, ILastPlaylistSynchronizerNotifier
    {
        private static readonly StringComparer names = StringComparer.CurrentCultureIgnoreCase;
        private static readonly StringComparer paths = StringComparer.OrdinalIgnoreCase;

        private readonly MusicCollection mo;
        private readonly PlaylistsSynchronizer playlists;
        private readonly LastPlaylistSynchronizer lastPlaylist;
        private readonly Action refreshed;
        private readonly object sync = new object();
        /// <summary>The lists both sides held at the last comparison.</summary>
        private Dictionary<string, List<string>> known;

        /// <summary>
        /// refreshed runs on the UI thread after a synchronized change (it compares again and shows the lists).
        /// </summary>
        public MiniPlayerPlaylistsSync(MusicCollection mo, PlaylistsSynchronizer playlists, LastPlaylistSynchronizer lastPlaylist, Action refreshed)
        {
            this.mo = mo;
            this.playlists = playlists;
            this.lastPlaylist = lastPlaylist;
            this.refreshed = refreshed;
            playlists.Initialize(this);
            lastPlaylist.Initialize(this);
        }

        public void Reconcile()
        {
            lock (sync)
            {
                Dictionary<string, List<string>> local = readLocal(), synchronized = readSynchronized();
                foreach (string name in local.Keys.Union(synchronized.Keys, names).ToList())
                {
                    List<string> l, s, k = null;
                    local.TryGetValue(name, out l);
                    synchronized.TryGetValue(name, out s);
                    if (known != null)
                        known.TryGetValue(name, out k);
                    if (l == null && k != null)
                        deleteSynchronized(name);
                    else if (s == null && k != null)
                        mo.deletePlaylist(name);
                    else if (l == null)
                        writeLocal(name, s);
                    else if (s == null)
                        writeSynchronized(name, l);
                    else
                    {
                        List<string> merged = k == null ? l.Union(s, paths).ToList() : same(name, l, k) ? s : l;
                        if (!same(name, merged, l))
                            writeLocal(name, merged);
                        if (!same(name, merged, s))
                            writeSynchronized(name, merged);
                    }
                }
                known = readLocal();
            }
        }

        /// <summary>
        /// The collection's lists; its last playlist only while it holds tracks.
        /// </summary>
        private Dictionary<string, List<string>> readLocal()
        {
            return mo.getPlaylists().Where(p => p.Files.Count > 0 || !isLast(p.Name))
                                    .GroupBy(p => p.Name, names).ToDictionary(g => g.Key, g => g.First().Files.ToList(), names);
        }

        private Dictionary<string, List<string>> readSynchronized()
        {
            Dictionary<string, List<string>> lists = new Dictionary<string, List<string>>(names);
            foreach (PlaylistDescription description in playlists.Refresh())
                lists[description.Name ?? string.Empty] = playlists.GetTrackList(description.GetUUID()).Select(e => e.Path).ToList();
            List<string> last = lastPlaylist.Refresh().OrderBy(e => e.CreationTime).Select(e => e.Path).ToList();
            if (last.Count > 0)
                lists[MusicCollection.Last1000PlaylistName] = last;
            return lists;
        }

        private static bool isLast(string name)
        {
            return names.Equals(name, MusicCollection.Last1000PlaylistName);
        }

        /// <summary>
        /// The last playlist keeps its own order on each side, so only its tracks count.
        /// </summary>
        private static bool same(string name, List<string> a, List<string> b)
        {
            return isLast(name) ? new HashSet<string>(a, paths).SetEquals(b) : a.SequenceEqual(b, paths);
        }

        /// <summary>
        /// The last playlist keeps the tracks it holds in their order and appends the new ones; any
        /// other list takes the tracks as they are.
        /// </summary>
        private void writeLocal(string name, List<string> files)
        {
            List<string> held = (mo.getPlaylist(name) ?? mo.createPlaylist(name)).Files.ToList();
            HashSet<string> kept = new HashSet<string>(isLast(name) ? held.Intersect(files, paths) : Enumerable.Empty<string>(), paths);
            mo.removeFromPlaylist(name, held.Where(f => !kept.Contains(f)).ToList());
            mo.addToPlaylist(name, files.Where(f => !kept.Contains(f)).ToList(), -1);
        }

        private void writeSynchronized(string name, List<string> files)
        {
            if (isLast(name))
            {
                List<LastPlaylistEntry> entries = lastPlaylist.Refresh().ToList();
                lastPlaylist.Remove(entries.Where(e => !files.Contains(e.Path, paths)).ToList());
                DateTime now = DateTime.UtcNow;
                lastPlaylist.Add(files.Where(f => !entries.Any(e => paths.Equals(e.Path, f)))
                                      .Select((f, i) => new LastPlaylistEntry { Path = f, CreationTime = now.AddTicks(i) }).ToList());
                return;
            }
            List<PlaylistEntry> tracks = files.Select(f => new PlaylistEntry { Path = f }).ToList();
            PlaylistDescription description = playlists.Refresh().FirstOrDefault(d => names.Equals(d.Name, name));
            if (description == null)
            {
                playlists.AddNew(name, tracks);
                return;
            }
            playlists.RemoveTracks(playlists.GetTrackList(description.GetUUID()).ToList());
            tracks.ForEach(t => t.PlaylistId = description.GetUUID());
            playlists.AppendTracks(tracks);
        }

        private void deleteSynchronized(string name)
        {
            if (isLast(name))
                lastPlaylist.Remove(lastPlaylist.Refresh().ToList());
            foreach (PlaylistDescription description in playlists.Refresh().Where(d => names.Equals(d.Name, name)).ToList())
                playlists.Delete(description.GetUUID());
        }

        #region notifications
        public void playlistSynchronizerRefresh()
        {
            refreshed();
        }

        /// <summary>
        /// Called on the sync thread: the lists of the new account are joined with the local ones.
        /// </summary>
        public void playlistSynchronizerAccountChanged()
        {
            lock (sync)
                known = null;
            UIDispatcher.BeginInvoke(refreshed);
        }

        public void lastplaylistSynchronizerRefresh()
        {
            refreshed();
        }

        public void lastplaylistSynchronizerAccountChanged()
        {
            playlistSynchronizerAccountChanged();
        }
        #endregion
    }
}
