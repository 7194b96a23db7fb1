using System;
using System.IO;
using BelsaTra.BaseServicesNet;
using ManagedInterfaces;

namespace TormeraConfig
{
	/// <summary>
	/// Podcast settings: the folder episodes go to (the user's music folder\Podcasts unless set).
	/// </summary>
	public class PodcastConfig : IPodcastConfig
	{
		public const string key_PodcastFolder = "USER.Podcast.Folder";

		public PodcastConfig()
		{
			Config.Instance.Register(key_PodcastFolder, "");
		}

		public string PodcastFolder
		{
			get
			{
				string folder = Config.Instance.GetString(key_PodcastFolder);
				if (String.IsNullOrEmpty(folder))
					folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyMusic), "Podcasts");
				return folder;
			}
		}
	}
}
