/*
 * Registers defaults for twelve post-processing keys in the shared Config and exposes each one as
 * a typed property under the same name as its key. The static constructor builds the singleton on
 * first use of the type, and RegisterConfigValues then puts the defaults in place. Integer keys
 * get int defaults and are read with GetInt, and flags get bool defaults and are read with Is; a
 * new key needs that same pairing of default type and getter.
 */
using BelsaTra.BaseServicesNet;

namespace ManagedConfig
{
	/// <summary>
	/// Settings of the post-processing queue and of the filters recorded tracks pass before they
	/// reach the music collection. Every property reads or writes Config directly. Lengths of
	/// songs are seconds, missing parts milliseconds.
	/// </summary>
	public class PostProcessingConfig
	{
		/// <summary>
		/// Taken from Config.Instance when the singleton is constructed, so the properties keep
		/// using that object even if Config.Instance is later replaced; RegisterConfigValues looks
		/// Config.Instance up again at each call.
		/// </summary>
		private IConfig config = Config.Instance;

		public static PostProcessingConfig Instance { get; private set; }

		/// <summary>
		/// Runs once, before the first access to Instance, and builds the only instance; the
		/// private setter keeps other code from swapping it.
		/// </summary>
		static PostProcessingConfig()
		{
			PostProcessingConfig.Instance = new PostProcessingConfig();
		}

		/// <summary>
		/// The keys are public so other code can address the same Config entries; renaming a string
		/// makes its property read and write a different entry.
		/// </summary>
		public const string key_MaxDownloadLimit = "USER.PostProcessing.MaxDownloadLimit";
		public const string key_MinSongLength = "USER.PostProcessing.MinSongLength";
		public const string key_IncompleteTracksMaxBeginMissingMillisec = "USER.PostProcessing.IncompleteTracksMaxBeginMissingMillisec";
		public const string key_IncompleteTracksMaxEndMissingMillisec = "USER.PostProcessing.IncompleteTracksMaxEndMissingMillisec";
		public const string key_KeepIncompleteTracks = "USER.PostProcessing.KeepIncompleteTracks";
		public const string key_DontSaveUnknownTracks = "USER.PostProcessing.DontSaveUnknownTracks";
		public const string key_SaveDamagedTracks = "USER.PostProcessing.SaveDamagedTracks";
		public const string key_SaveJingles = "USER.PostProcessing.SaveJingles";
		public const string key_KeepTracksWhichCouldOnlyRoughlyBeCut = "USER.PostProcessing.KeepTracksWhichCouldOnlyRoughlyBeCut";
		public const string key_FilterToAvoidArtists = "USER.PostProcessing.FilterToAvoidArtists";
		public const string key_FilterTheNewCopiesOfReviewed = "USER.PostProcessing.FilterTheNewCopiesOfReviewed";
		public const string key_KeepOneBestVersion = "USER.PostProcessing.KeepOneBestVersion";

		/// <summary>
		/// Defaults, traced: MinSongLength 60 is one minute, and 1000 and 3000 milliseconds allow
		/// up to 1 s missing at a track's start and 3 s at its end.
		/// </summary>
		public void RegisterConfigValues()
		{
			Config.Instance.Register(key_MaxDownloadLimit, 5);
			Config.Instance.Register(key_MinSongLength, 60);
			Config.Instance.Register(key_IncompleteTracksMaxBeginMissingMillisec, 1000);
			Config.Instance.Register(key_IncompleteTracksMaxEndMissingMillisec, 3000);
			Config.Instance.Register(key_KeepIncompleteTracks, false);
			Config.Instance.Register(key_DontSaveUnknownTracks, false);
			Config.Instance.Register(key_SaveDamagedTracks, false);
			Config.Instance.Register(key_SaveJingles, false);
			Config.Instance.Register(key_KeepTracksWhichCouldOnlyRoughlyBeCut, true);
			Config.Instance.Register(key_FilterToAvoidArtists, true);
			Config.Instance.Register(key_FilterTheNewCopiesOfReviewed, true);
			Config.Instance.Register(key_KeepOneBestVersion, true);
		}

		public int MaxDownloadLimit
		{
			get { return config.GetInt(key_MaxDownloadLimit); }
			set { config.Set(key_MaxDownloadLimit, value); }
		}
		public int MinSongLength
		{
			get { return config.GetInt(key_MinSongLength); }
			set { config.Set(key_MinSongLength, value); }
		}
		public int IncompleteTracksMaxBeginMissingMillisec
		{
			get { return config.GetInt(key_IncompleteTracksMaxBeginMissingMillisec); }
			set { config.Set(key_IncompleteTracksMaxBeginMissingMillisec, value); }
		}
		public int IncompleteTracksMaxEndMissingMillisec
		{
			get { return config.GetInt(key_IncompleteTracksMaxEndMissingMillisec); }
			set { config.Set(key_IncompleteTracksMaxEndMissingMillisec, value); }
		}
		/// <summary>
		/// From here on every property is a bool key, read with Is and written with a bool value.
		/// </summary>
		public bool KeepIncompleteTracks
		{
			get { return config.Is(key_KeepIncompleteTracks); }
			set { config.Set(key_KeepIncompleteTracks, value); }
		}
		public bool DontSaveUnknownTracks
		{
			get { return config.Is(key_DontSaveUnknownTracks); }
			set { config.Set(key_DontSaveUnknownTracks, value); }
		}
		public bool SaveDamagedTracks
		{
			get { return config.Is(key_SaveDamagedTracks); }
			set { config.Set(key_SaveDamagedTracks, value); }
		}
		public bool SaveJingles
		{
			get { return config.Is(key_SaveJingles); }
			set { config.Set(key_SaveJingles, value); }
		}
		public bool KeepTracksWhichCouldOnlyRoughlyBeCut
		{
			get { return config.Is(key_KeepTracksWhichCouldOnlyRoughlyBeCut); }
			set { config.Set(key_KeepTracksWhichCouldOnlyRoughlyBeCut, value); }
		}
		public bool FilterToAvoidArtists
		{
			get { return config.Is(key_FilterToAvoidArtists); }
			set { config.Set(key_FilterToAvoidArtists, value); }
		}
		public bool FilterTheNewCopiesOfReviewed
		{
			get { return config.Is(key_FilterTheNewCopiesOfReviewed); }
			set { config.Set(key_FilterTheNewCopiesOfReviewed, value); }
		}
		public bool KeepOneBestVersion
		{
			get { return config.Is(key_KeepOneBestVersion); }
			set { config.Set(key_KeepOneBestVersion, value); }
		}
	}
}
