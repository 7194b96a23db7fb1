/*
 * Tracks, per podcast UID, the set of episode UIDs already recorded, in one lazily created shared
 * instance. The data is loaded from and saved back to a JSON file. Load has to run first, because
 * it stores both the file path that Save uses and the callback that onEpisodeRecorded invokes.
 * Queries and updates lock the dictionary, and the callback is invoked after the lock is released.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Podcast
{
	/// <summary>
	/// Liste zum Anzeigen der bereits aufgenommenen Podcast-Episoden.
	/// </summary>
	public class PodcastRecordedEpisodes
	{
		private static PodcastRecordedEpisodes instance;

		public static PodcastRecordedEpisodes Instance
		{
			get
			{
				if (null == instance)
				{
					instance = new PodcastRecordedEpisodes();
				}
				return instance;
			}
		}

		private string path;

		private Dictionary<string, HashSet<string>> recordedEpisodes = new Dictionary<string, HashSet<string>>();

		/// <summary>
		/// Initialisiert die Liste anhand der in der angegebenen lokalen Datei
		/// gespeicherten Informationen.
		///
		/// Die übergebene Action wird für jeden Podcast aufgerufen, für den
		/// der Zähler verändert wurde.
		/// </summary>
		public void Load(string path, Action<string, int> actionOnPodcastEpisodesRecordedCountChanged)
		{
			this.path = path;
			this.actionOnPodcastEpisodesRecordedCountChanged = actionOnPodcastEpisodesRecordedCountChanged;
			// An empty path loads nothing, and Save then writes nothing.
			if (!string.IsNullOrEmpty(path))
			{
				try
				{
					var fileInfo = new FileInfo(path);
					using (var reader = fileInfo.OpenText())
					{
						var json = fastJSON.JSON.Instance.Parse(reader.ReadToEnd());
						if (json is ArrayList)
							(json as ArrayList).Cast<ArrayList>().ToList()
								.ForEach(item =>
								{
									// Each entry has the form [[podcastUID], [episodeUID, ...]],
									// the layout Save writes. A missing or malformed file, or a
									// podcast UID that appears twice, ends in the catch and keeps
									// whatever entries were already added.
									recordedEpisodes.Add((item[0] as ArrayList)[0].ToString(), new HashSet<string>((item[1] as ArrayList).Cast<string>()));
								});
					}
				}
				catch (Exception)
				{
					/* ignore */
				}
			}
		}

		public int Count(string podcastUID)
		{
			lock (recordedEpisodes)
			{
				// An unknown podcast counts as zero recorded episodes.
				return recordedEpisodes.ContainsKey(podcastUID) ? recordedEpisodes[podcastUID].Count : 0;
			}
		}

		public bool IsRecorded(string podcastUID, string episodeUID)
		{
			lock (recordedEpisodes)
			{
				if (recordedEpisodes.ContainsKey(podcastUID))
					return recordedEpisodes[podcastUID].Contains(episodeUID);
			}
			return false;
		}

		private Action<string, int> actionOnPodcastEpisodesRecordedCountChanged;

		public void onEpisodeRecorded(string podcastUID, string episodeUID)
		{
			// The value -1 means nothing changed. For example, recording a third distinct episode
			// reports 3, while recording the same episode again reports nothing.
			int count = -1;
			lock (recordedEpisodes)
			{
				HashSet<string> set = null;
				if (recordedEpisodes.ContainsKey(podcastUID))
					set = recordedEpisodes[podcastUID];
				else
				{
					set = new HashSet<string>();
					recordedEpisodes.Add(podcastUID, set);
				}
				if (!set.Contains(episodeUID))
				{
					set.Add(episodeUID);
					count = set.Count;
				}
			}
			if (count >= 0 && actionOnPodcastEpisodesRecordedCountChanged != null)
			{
				actionOnPodcastEpisodesRecordedCountChanged(podcastUID, count);
			}
		}

		/// <summary>
		/// Speichert die Liste in dem Dateipfad, der beim Laden angegeben wurde.
		/// </summary>
		public void Save()
		{
			if (!string.IsNullOrEmpty(path))
			{
				lock (recordedEpisodes)
				{
					var fileInfo = new FileInfo(path);
					// CreateText replaces any existing file, so the whole dictionary is rewritten
					// on each save.
					using (var writer = fileInfo.CreateText())
					{
						// Produces the [[podcastUID], [episodeUIDs]] pairs that Load reads back.
						var jsonable = recordedEpisodes.Select(record => new string[][] { new string[] { record.Key }, record.Value.ToArray() }).ToArray();
						writer.Write(fastJSON.JSON.Instance.ToJSON(jsonable, false));
					}
				}
			}
		}
	}
}
