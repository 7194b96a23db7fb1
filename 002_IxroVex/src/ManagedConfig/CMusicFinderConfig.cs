/*
 * Wraps a fixed set of user and machine setting keys in typed properties over the shared Config
 * store, and works in one of two modes. In online mode, which the static Instance uses, each
 * getter rereads its key from the store and each setter writes straight through, so the private
 * value_ fields only hold the last value seen. In offline mode the constructor copies every key
 * into those fields once, setters change only the fields, and nothing reaches the store until
 * SaveToConfig is called. RegisterConfigValues declares each key with its default and records the
 * key's section, so that IsKeyMine can later filter change notifications by section.
 */
using System;
using System.Collections.Generic;

using BelsaTra.BaseServicesNet;

namespace ManagedConfig
{
	public class CMusicFinderConfig
	{
		/// <summary>
		/// Store handle taken from Config.Instance in the constructor; every property,
		/// LoadFromConfig and SaveToConfig go through it, while RegisterConfigValues calls
		/// Config.Instance directly.
		/// </summary>
		IConfig config;
		/// <summary>
		/// Fixed at construction; every property checks it to choose between write-through access
		/// to the store and working on the value_ fields alone.
		/// </summary>
		bool onlineMode;
		
		/// <summary>
		/// Stored in the config as its numeric value through GetInt and an (int) cast, so
		/// renumbering these members would change the meaning of values already saved; the
		/// registered default 2 is loadAll.
		/// </summary>
		public enum eArtistWishSelection
		{
			loadHits = 0,
			loadDiscography = 1,
			loadAll = 2
		}
		
		/// <summary>
		/// Persisted as an int like eArtistWishSelection; the registered default 1 is
		/// focusOriginalOrSimilar.
		/// </summary>
		public enum eTrackNameWishSelection
		{
			focusOriginalVersion = 0,
			focusOriginalOrSimilar = 1,
			getAll = 2
		}
		
		/// <summary>
		/// Each constant is the full key path handed to the store and to AddMyKey; the properties,
		/// LoadFromConfig, SaveToConfig and RegisterConfigValues all use these same constants, so a
		/// key is renamed in one place.
		/// </summary>
		public const string key_MaxRadioReconnectAttempts = "USER.RTUserSettings.MaxRadioReconnectAttempts";
		public const string key_ArtistWishSelection = "USER.RTUserSettings.ArtistWishSelection";
		public const string key_CurrentSimpleModeAO = "USER.RTUserSettings.CurrentSimpleModeAO";
		public const string key_CurrentSimpleModeRT = "USER.RTUserSettings.CurrentSimpleModeRT";
		public const string key_DisplayOwnTracksTooChecked = "USER.RTUserSettings.DisplayOwnTracksTooChecked";
		public const string key_RemoveFulFilledWishes = "USER.RTUserSettings.RemoveFulFilledWishes";
		public const string key_SimpleWishSettingsAO = "USER.RTUserSettings.SimpleWishSettingsAO";
		public const string key_SimpleWishSettingsRT = "USER.RTUserSettings.SimpleWishSettingsRT";
		public const string key_TrackNameWishSelection = "USER.RTUserSettings.TrackNameWishSelection";
		public const string key_AutoShowSmartPlaylists = "USER.RTUserSettings.AutoShowSmartPlaylists";
		public const string key_AutostartHunting = "USER.RTUserSettings.AutostartHunting";
		public const string key_MediaSource = "USER.RTUserSettings.MediaSource";
		public const string key_MediaType = "USER.RTUserSettings.MediaType";
		public const string key_RadioWishHunting = "USER.RTUserSettings.RadioWishHunting";
		public const string key_RadioWishHuntingAAC = "USER.RTUserSettings.RadioWishHuntingAAC";
		public const string key_RadioWishHuntingAACMinBitrate = "USER.RTUserSettings.RadioWishHuntingAACMinBitrate";
		public const string key_RadioWishHuntingMP3 = "USER.RTUserSettings.RadioWishHuntingMP3";
		public const string key_RadioWishHuntingMP3MinBitrate = "USER.RTUserSettings.RadioWishHuntingMP3MinBitrate";
		public const string key_RadioWishHuntingPerfectCutOnly = "USER.RTUserSettings.RadioWishHuntingPerfectCutOnly";
		public const string key_WebWishHunting = "USER.RTUserSettings.WebWishHunting";
		public const string key_WebWishHuntingAudio = "USER.RTUserSettings.WebWishHuntingAudio";
		public const string key_WebWishHuntingAudioFromVideo = "USER.RTUserSettings.WebWishHuntingAudioFromVideo";
		public const string key_WebWishHuntingMusicVideo = "USER.RTUserSettings.WebWishHuntingMusicVideo";
		/// <summary>
		/// The only key under a MACHINE prefix rather than USER, so its property reads and writes a
		/// different part of the store than the others.
		/// </summary>
		public const string key_WishCommunityUrl = "MACHINE.RTProductConfiguration.WishCommunityUrl";
		public const string key_WishGroup = "USER.RTUserSettings.WishGroup";
		public const string key_WishlistFulfillmentConfigurationDialog = "USER.RTUserSettings.WishlistFulfillmentConfigurationDialog";
		public const string key_TwoColumnsView = "USER.RTUserSettings.TwoColumnsView";
		
		/// <summary>
		/// In offline mode these fields are the working copy that the setters change and
		/// SaveToConfig writes out; in online mode each one is overwritten on every get and set and
		/// serves only as the last value seen.
		/// </summary>
		private int value_MaxRadioReconnectAttempts;
		private eArtistWishSelection value_ArtistWishSelection;
		private int value_CurrentSimpleModeAO;
		private int value_CurrentSimpleModeRT;
		private bool value_DisplayOwnTracksTooChecked;
		private bool value_RemoveFulFilledWishes;
		private bool value_SimpleWishSettingsAO;
		private bool value_SimpleWishSettingsRT;
		private eTrackNameWishSelection value_TrackNameWishSelection;
		private bool value_AutoShowSmartPlaylists;
		private bool value_AutostartHunting;
		private int value_MediaSource;
		private int value_MediaType;
		private bool value_RadioWishHunting;
		private bool value_RadioWishHuntingAAC;
		private int value_RadioWishHuntingAACMinBitrate;
		private bool value_RadioWishHuntingMP3;
		private int value_RadioWishHuntingMP3MinBitrate;
		private bool value_RadioWishHuntingPerfectCutOnly;
		private bool value_WebWishHunting;
		private bool value_WebWishHuntingAudio;
		private bool value_WebWishHuntingAudioFromVideo;
		private bool value_WebWishHuntingMusicVideo;
		private string value_WishCommunityUrl;
		private string value_WishGroup;
		private bool value_WishlistFulfillmentConfigurationDialog;
		private bool value_TwoColumnsView;
		
		/// <summary>
		/// Created once by the static constructor in online mode, so it never takes a snapshot and
		/// every get reflects the store at the moment of the call.
		/// </summary>
		public static CMusicFinderConfig Instance { get; private set; }

		static CMusicFinderConfig()
		{
			// Passing true skips LoadFromConfig, so building the shared instance reads no keys.
			Instance = new CMusicFinderConfig(true);
		}
		
		#region mySections
		/// <summary>
		/// Set of section names (uppercase) that this class cares about. We will react only on callbacks 
		/// that belong to these sections.
		/// </summary>
		private HashSet<string> mySections = new HashSet<string>(); 
		#endregion
		
		#region constructors

		/// <summary>
		/// The default false gives an offline instance: LoadFromConfig reads every key at this
		/// moment, and changes made to the store afterwards are not seen by this instance. The
		/// constructor does not call RegisterConfigValues, so mySections stays empty until that
		/// method runs.
		/// </summary>
		public CMusicFinderConfig(bool onlineMode = false)
		{
			config = Config.Instance;
			// Must be set before the check below, because the properties consult this flag on
			// every access.
			this.onlineMode = onlineMode;
			if (!onlineMode)
				LoadFromConfig();
		}
		#endregion

		#region BelsaTra.BaseServicesNet.Config registrations

		/// <summary>
		/// Pairs each Register call with AddMyKey, so each key both gets its default in the store
		/// and adds its section to mySections. The type of each default literal (int, bool or
		/// string) decides which Register overload runs and has to match the typed getter that
		/// reads the key back. Until this method runs, IsKeyMine returns false for every key. These
		/// defaults are repeated in ResetToDefaults and must be kept in step with it.
		/// </summary>
		public void RegisterConfigValues()
		{
			Config.Instance.Register(key_MaxRadioReconnectAttempts, 3);
			AddMyKey(key_MaxRadioReconnectAttempts);
			// 2 is the stored form of eArtistWishSelection.loadAll, which the getter casts back to
			// the enum.
			Config.Instance.Register(key_ArtistWishSelection, 2);
			AddMyKey(key_ArtistWishSelection);
			Config.Instance.Register(key_CurrentSimpleModeAO, 3);
			AddMyKey(key_CurrentSimpleModeAO);
			Config.Instance.Register(key_CurrentSimpleModeRT, 3);
			AddMyKey(key_CurrentSimpleModeRT);
			Config.Instance.Register(key_DisplayOwnTracksTooChecked, true);
			AddMyKey(key_DisplayOwnTracksTooChecked);
			Config.Instance.Register(key_RemoveFulFilledWishes, false);
			AddMyKey(key_RemoveFulFilledWishes);
			Config.Instance.Register(key_SimpleWishSettingsAO, true);
			AddMyKey(key_SimpleWishSettingsAO);
			Config.Instance.Register(key_SimpleWishSettingsRT, true);
			AddMyKey(key_SimpleWishSettingsRT);
			// 1 is the stored form of eTrackNameWishSelection.focusOriginalOrSimilar.
			Config.Instance.Register(key_TrackNameWishSelection, 1);
			AddMyKey(key_TrackNameWishSelection);
			Config.Instance.Register(key_AutoShowSmartPlaylists, false);
			AddMyKey(key_AutoShowSmartPlaylists);
			Config.Instance.Register(key_AutostartHunting, false);
			AddMyKey(key_AutostartHunting);
			Config.Instance.Register(key_MediaSource, 3);
			AddMyKey(key_MediaSource);
			Config.Instance.Register(key_MediaType, 3);
			AddMyKey(key_MediaType);
			Config.Instance.Register(key_RadioWishHunting, true);
			AddMyKey(key_RadioWishHunting);
			Config.Instance.Register(key_RadioWishHuntingAAC, false);
			AddMyKey(key_RadioWishHuntingAAC);
			// Registered as an int and read back with GetInt; ResetToDefaults uses the same 96.
			Config.Instance.Register(key_RadioWishHuntingAACMinBitrate, 96);
			AddMyKey(key_RadioWishHuntingAACMinBitrate);
			Config.Instance.Register(key_RadioWishHuntingMP3, true);
			AddMyKey(key_RadioWishHuntingMP3);
			// Same 128 as in ResetToDefaults.
			Config.Instance.Register(key_RadioWishHuntingMP3MinBitrate, 128);
			AddMyKey(key_RadioWishHuntingMP3MinBitrate);
			Config.Instance.Register(key_RadioWishHuntingPerfectCutOnly, false);
			AddMyKey(key_RadioWishHuntingPerfectCutOnly);
			Config.Instance.Register(key_WebWishHunting, true);
			AddMyKey(key_WebWishHunting);
			Config.Instance.Register(key_WebWishHuntingAudio, false);
			AddMyKey(key_WebWishHuntingAudio);
			Config.Instance.Register(key_WebWishHuntingAudioFromVideo, false);
			AddMyKey(key_WebWishHuntingAudioFromVideo);
			Config.Instance.Register(key_WebWishHuntingMusicVideo, false);
			AddMyKey(key_WebWishHuntingMusicVideo);
			// The same string is assigned in ResetToDefaults, so changing one without the other
			// gives two different defaults.
			Config.Instance.Register(key_WishCommunityUrl, @"http://wishes.example/share_wishlist/");
			AddMyKey(key_WishCommunityUrl);
			Config.Instance.Register(key_WishGroup, @"");
			AddMyKey(key_WishGroup);
			Config.Instance.Register(key_WishlistFulfillmentConfigurationDialog, true);
			AddMyKey(key_WishlistFulfillmentConfigurationDialog);
			Config.Instance.Register(key_TwoColumnsView, false);
			AddMyKey(key_TwoColumnsView);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Every property below has the same shape: online, the getter refreshes the field from the
		/// store before returning it; offline, it returns the snapshot or the last value set.
		/// </summary>
		public int MaxRadioReconnectAttempts
		{
			get
			{
				if (onlineMode)
					value_MaxRadioReconnectAttempts = config.GetInt(key_MaxRadioReconnectAttempts);
				return value_MaxRadioReconnectAttempts;
			}
			set
			{
				// The field is updated first, in both modes, so an offline getter sees the new
				// value at once and SaveToConfig later persists it.
				value_MaxRadioReconnectAttempts = value;
				if (onlineMode)
					config.Set(key_MaxRadioReconnectAttempts, value_MaxRadioReconnectAttempts);
			}
		}
		
		/// <summary>
		/// The getter casts GetInt without a range check, so a stored 5 comes back as
		/// (eArtistWishSelection)5, which matches no named member.
		/// </summary>
		public eArtistWishSelection ArtistWishSelection
		{
			get
			{
				if (onlineMode)
					value_ArtistWishSelection = (eArtistWishSelection)config.GetInt(key_ArtistWishSelection);
				return value_ArtistWishSelection;
			}
			set
			{
				value_ArtistWishSelection = value;
				// Stored as int to match the int default it was registered with, so GetInt can
				// read it back.
				if (onlineMode)
					config.Set(key_ArtistWishSelection, (int)value_ArtistWishSelection);
			}
		}
		
		public int CurrentSimpleModeAO
		{
			get
			{
				if (onlineMode)
					value_CurrentSimpleModeAO = config.GetInt(key_CurrentSimpleModeAO);
				return value_CurrentSimpleModeAO;
			}
			set
			{
				value_CurrentSimpleModeAO = value;
				if (onlineMode)
					config.Set(key_CurrentSimpleModeAO, value_CurrentSimpleModeAO);
			}
		}
		
		public int CurrentSimpleModeRT
		{
			get
			{
				if (onlineMode)
					value_CurrentSimpleModeRT = config.GetInt(key_CurrentSimpleModeRT);
				return value_CurrentSimpleModeRT;
			}
			set
			{
				value_CurrentSimpleModeRT = value;
				if (onlineMode)
					config.Set(key_CurrentSimpleModeRT, value_CurrentSimpleModeRT);
			}
		}
		
		/// <summary>
		/// Boolean keys are read with Is and written with the bool Set overload, the same pair used
		/// in LoadFromConfig and SaveToConfig.
		/// </summary>
		public bool DisplayOwnTracksTooChecked
		{
			get
			{
				if (onlineMode)
					value_DisplayOwnTracksTooChecked = config.Is(key_DisplayOwnTracksTooChecked);
				return value_DisplayOwnTracksTooChecked;
			}
			set
			{
				value_DisplayOwnTracksTooChecked = value;
				if (onlineMode)
					config.Set(key_DisplayOwnTracksTooChecked, value_DisplayOwnTracksTooChecked);
			}
		}
		
		public bool RemoveFulFilledWishes
		{
			get
			{
				if (onlineMode)
					value_RemoveFulFilledWishes = config.Is(key_RemoveFulFilledWishes);
				return value_RemoveFulFilledWishes;
			}
			set
			{
				value_RemoveFulFilledWishes = value;
				if (onlineMode)
					config.Set(key_RemoveFulFilledWishes, value_RemoveFulFilledWishes);
			}
		}
		
		public bool SimpleWishSettingsAO
		{
			get
			{
				if (onlineMode)
					value_SimpleWishSettingsAO = config.Is(key_SimpleWishSettingsAO);
				return value_SimpleWishSettingsAO;
			}
			set
			{
				value_SimpleWishSettingsAO = value;
				if (onlineMode)
					config.Set(key_SimpleWishSettingsAO, value_SimpleWishSettingsAO);
			}
		}
		
		public bool SimpleWishSettingsRT
		{
			get
			{
				if (onlineMode)
					value_SimpleWishSettingsRT = config.Is(key_SimpleWishSettingsRT);
				return value_SimpleWishSettingsRT;
			}
			set
			{
				value_SimpleWishSettingsRT = value;
				if (onlineMode)
					config.Set(key_SimpleWishSettingsRT, value_SimpleWishSettingsRT);
			}
		}
		
		/// <summary>
		/// Cast the same way as ArtistWishSelection: a stored 1 returns focusOriginalOrSimilar, and
		/// values outside 0 to 2 pass through without error.
		/// </summary>
		public eTrackNameWishSelection TrackNameWishSelection
		{
			get
			{
				if (onlineMode)
					value_TrackNameWishSelection = (eTrackNameWishSelection)config.GetInt(key_TrackNameWishSelection);
				return value_TrackNameWishSelection;
			}
			set
			{
				value_TrackNameWishSelection = value;
				// Written back as its numeric value so it matches the int registration.
				if (onlineMode)
					config.Set(key_TrackNameWishSelection, (int)value_TrackNameWishSelection);
			}
		}
		
		public bool AutoShowSmartPlaylists
		{
			get
			{
				if (onlineMode)
					value_AutoShowSmartPlaylists = config.Is(key_AutoShowSmartPlaylists);
				return value_AutoShowSmartPlaylists;
			}
			set
			{
				value_AutoShowSmartPlaylists = value;
				if (onlineMode)
					config.Set(key_AutoShowSmartPlaylists, value_AutoShowSmartPlaylists);
			}
		}
		
		public bool AutostartHunting
		{
			get
			{
				if (onlineMode)
					value_AutostartHunting = config.Is(key_AutostartHunting);
				return value_AutostartHunting;
			}
			set
			{
				value_AutostartHunting = value;
				if (onlineMode)
					config.Set(key_AutostartHunting, value_AutostartHunting);
			}
		}
		
		public int MediaSource
		{
			get
			{
				if (onlineMode)
					value_MediaSource = config.GetInt(key_MediaSource);
				return value_MediaSource;
			}
			set
			{
				value_MediaSource = value;
				if (onlineMode)
					config.Set(key_MediaSource, value_MediaSource);
			}
		}
		
		public int MediaType
		{
			get
			{
				if (onlineMode)
					value_MediaType = config.GetInt(key_MediaType);
				return value_MediaType;
			}
			set
			{
				value_MediaType = value;
				if (onlineMode)
					config.Set(key_MediaType, value_MediaType);
			}
		}
		
		public bool RadioWishHunting
		{
			get
			{
				if (onlineMode)
					value_RadioWishHunting = config.Is(key_RadioWishHunting);
				return value_RadioWishHunting;
			}
			set
			{
				value_RadioWishHunting = value;
				if (onlineMode)
					config.Set(key_RadioWishHunting, value_RadioWishHunting);
			}
		}
		
		public bool RadioWishHuntingAAC
		{
			get
			{
				if (onlineMode)
					value_RadioWishHuntingAAC = config.Is(key_RadioWishHuntingAAC);
				return value_RadioWishHuntingAAC;
			}
			set
			{
				value_RadioWishHuntingAAC = value;
				if (onlineMode)
					config.Set(key_RadioWishHuntingAAC, value_RadioWishHuntingAAC);
			}
		}
		
		/// <summary>
		/// Any int is accepted here with no lower bound; only the registered default is 96.
		/// </summary>
		public int RadioWishHuntingAACMinBitrate
		{
			get
			{
				if (onlineMode)
					value_RadioWishHuntingAACMinBitrate = config.GetInt(key_RadioWishHuntingAACMinBitrate);
				return value_RadioWishHuntingAACMinBitrate;
			}
			set
			{
				value_RadioWishHuntingAACMinBitrate = value;
				if (onlineMode)
					config.Set(key_RadioWishHuntingAACMinBitrate, value_RadioWishHuntingAACMinBitrate);
			}
		}
		
		public bool RadioWishHuntingMP3
		{
			get
			{
				if (onlineMode)
					value_RadioWishHuntingMP3 = config.Is(key_RadioWishHuntingMP3);
				return value_RadioWishHuntingMP3;
			}
			set
			{
				value_RadioWishHuntingMP3 = value;
				if (onlineMode)
					config.Set(key_RadioWishHuntingMP3, value_RadioWishHuntingMP3);
			}
		}
		
		/// <summary>
		/// Same unchecked int handling as the AAC counterpart; the registered default is 128.
		/// </summary>
		public int RadioWishHuntingMP3MinBitrate
		{
			get
			{
				if (onlineMode)
					value_RadioWishHuntingMP3MinBitrate = config.GetInt(key_RadioWishHuntingMP3MinBitrate);
				return value_RadioWishHuntingMP3MinBitrate;
			}
			set
			{
				value_RadioWishHuntingMP3MinBitrate = value;
				if (onlineMode)
					config.Set(key_RadioWishHuntingMP3MinBitrate, value_RadioWishHuntingMP3MinBitrate);
			}
		}
		
		public bool RadioWishHuntingPerfectCutOnly
		{
			get
			{
				if (onlineMode)
					value_RadioWishHuntingPerfectCutOnly = config.Is(key_RadioWishHuntingPerfectCutOnly);
				return value_RadioWishHuntingPerfectCutOnly;
			}
			set
			{
				value_RadioWishHuntingPerfectCutOnly = value;
				if (onlineMode)
					config.Set(key_RadioWishHuntingPerfectCutOnly, value_RadioWishHuntingPerfectCutOnly);
			}
		}
		
		public bool WebWishHunting
		{
			get
			{
				if (onlineMode)
					value_WebWishHunting = config.Is(key_WebWishHunting);
				return value_WebWishHunting;
			}
			set
			{
				value_WebWishHunting = value;
				if (onlineMode)
					config.Set(key_WebWishHunting, value_WebWishHunting);
			}
		}
		
		public bool WebWishHuntingAudio
		{
			get
			{
				if (onlineMode)
					value_WebWishHuntingAudio = config.Is(key_WebWishHuntingAudio);
				return value_WebWishHuntingAudio;
			}
			set
			{
				value_WebWishHuntingAudio = value;
				if (onlineMode)
					config.Set(key_WebWishHuntingAudio, value_WebWishHuntingAudio);
			}
		}
		
		public bool WebWishHuntingAudioFromVideo
		{
			get
			{
				if (onlineMode)
					value_WebWishHuntingAudioFromVideo = config.Is(key_WebWishHuntingAudioFromVideo);
				return value_WebWishHuntingAudioFromVideo;
			}
			set
			{
				value_WebWishHuntingAudioFromVideo = value;
				if (onlineMode)
					config.Set(key_WebWishHuntingAudioFromVideo, value_WebWishHuntingAudioFromVideo);
			}
		}
		
		public bool WebWishHuntingMusicVideo
		{
			get
			{
				if (onlineMode)
					value_WebWishHuntingMusicVideo = config.Is(key_WebWishHuntingMusicVideo);
				return value_WebWishHuntingMusicVideo;
			}
			set
			{
				value_WebWishHuntingMusicVideo = value;
				if (onlineMode)
					config.Set(key_WebWishHuntingMusicVideo, value_WebWishHuntingMusicVideo);
			}
		}
		
		/// <summary>
		/// String keys use GetString and the string Set overload; this one writes to the
		/// MACHINE-prefixed key, unlike every other property.
		/// </summary>
		public string WishCommunityUrl
		{
			get
			{
				if (onlineMode)
					value_WishCommunityUrl = config.GetString(key_WishCommunityUrl);
				return value_WishCommunityUrl;
			}
			set
			{
				value_WishCommunityUrl = value;
				if (onlineMode)
					config.Set(key_WishCommunityUrl, value_WishCommunityUrl);
			}
		}
		
		/// <summary>
		/// Read with GetString each time in online mode; offline it returns whatever LoadFromConfig
		/// or the setter last stored in the field.
		/// </summary>
		public string WishGroup
		{
			get
			{
				if (onlineMode)
					value_WishGroup = config.GetString(key_WishGroup);
				return value_WishGroup;
			}
			set
			{
				value_WishGroup = value;
				if (onlineMode)
					config.Set(key_WishGroup, value_WishGroup);
			}
		}
		
		/// <summary>
		/// Like the other booleans, an online get always reflects the store, even if the value was
		/// changed outside this class.
		/// </summary>
		public bool WishlistFulfillmentConfigurationDialog
		{
			get
			{
				if (onlineMode)
					value_WishlistFulfillmentConfigurationDialog = config.Is(key_WishlistFulfillmentConfigurationDialog);
				return value_WishlistFulfillmentConfigurationDialog;
			}
			set
			{
				value_WishlistFulfillmentConfigurationDialog = value;
				if (onlineMode)
					config.Set(key_WishlistFulfillmentConfigurationDialog, value_WishlistFulfillmentConfigurationDialog);
			}
		}
		
		/// <summary>
		/// This property is the last in the list; a new setting also needs matching lines in
		/// RegisterConfigValues, LoadFromConfig, SaveToConfig and ResetToDefaults.
		/// </summary>
		public bool TwoColumnsView
		{
			get
			{
				if (onlineMode)
					value_TwoColumnsView = config.Is(key_TwoColumnsView);
				return value_TwoColumnsView;
			}
			set
			{
				value_TwoColumnsView = value;
				if (onlineMode)
					config.Set(key_TwoColumnsView, value_TwoColumnsView);
			}
		}
		#endregion
		
		#region LoadFromConfig
		/// <summary>
		/// Called only from the constructor, and only for an offline instance, to take the one
		/// snapshot that instance works on. Each key is read with the same typed accessor and cast
		/// as its property getter, so online and offline instances interpret stored values the same
		/// way.
		/// </summary>
		private void LoadFromConfig()
		{
			value_MaxRadioReconnectAttempts = config.GetInt(key_MaxRadioReconnectAttempts);
			// Same unchecked cast as the getter, so an out-of-range stored int survives into the
			// snapshot unchanged.
			value_ArtistWishSelection = (eArtistWishSelection)config.GetInt(key_ArtistWishSelection);
			value_CurrentSimpleModeAO = config.GetInt(key_CurrentSimpleModeAO);
			value_CurrentSimpleModeRT = config.GetInt(key_CurrentSimpleModeRT);
			value_DisplayOwnTracksTooChecked = config.Is(key_DisplayOwnTracksTooChecked);
			value_RemoveFulFilledWishes = config.Is(key_RemoveFulFilledWishes);
			value_SimpleWishSettingsAO = config.Is(key_SimpleWishSettingsAO);
			value_SimpleWishSettingsRT = config.Is(key_SimpleWishSettingsRT);
			value_TrackNameWishSelection = (eTrackNameWishSelection)config.GetInt(key_TrackNameWishSelection);
			value_AutoShowSmartPlaylists = config.Is(key_AutoShowSmartPlaylists);
			value_AutostartHunting = config.Is(key_AutostartHunting);
			value_MediaSource = config.GetInt(key_MediaSource);
			value_MediaType = config.GetInt(key_MediaType);
			value_RadioWishHunting = config.Is(key_RadioWishHunting);
			value_RadioWishHuntingAAC = config.Is(key_RadioWishHuntingAAC);
			value_RadioWishHuntingAACMinBitrate = config.GetInt(key_RadioWishHuntingAACMinBitrate);
			value_RadioWishHuntingMP3 = config.Is(key_RadioWishHuntingMP3);
			value_RadioWishHuntingMP3MinBitrate = config.GetInt(key_RadioWishHuntingMP3MinBitrate);
			value_RadioWishHuntingPerfectCutOnly = config.Is(key_RadioWishHuntingPerfectCutOnly);
			value_WebWishHunting = config.Is(key_WebWishHunting);
			value_WebWishHuntingAudio = config.Is(key_WebWishHuntingAudio);
			value_WebWishHuntingAudioFromVideo = config.Is(key_WebWishHuntingAudioFromVideo);
			value_WebWishHuntingMusicVideo = config.Is(key_WebWishHuntingMusicVideo);
			value_WishCommunityUrl = config.GetString(key_WishCommunityUrl);
			value_WishGroup = config.GetString(key_WishGroup);
			value_WishlistFulfillmentConfigurationDialog = config.Is(key_WishlistFulfillmentConfigurationDialog);
			value_TwoColumnsView = config.Is(key_TwoColumnsView);
		}
		#endregion

		#region SaveToRTConfig
		/// <summary>
		/// Save the current RTMusicFinderRTConfig to the global RTConfig
		/// </summary>
		public void SaveToConfig()
		{
			// Writes every field back whatever the mode. Offline, this is the only way setter
			// changes reach the store. Online, the fields hold the last value read or set through
			// this instance, so any key changed in the store since then by other code would be
			// overwritten with that older value.
			config.Set(key_MaxRadioReconnectAttempts, value_MaxRadioReconnectAttempts);
			// Enum fields are written as ints, mirroring the casts in the properties and in
			// LoadFromConfig.
			config.Set(key_ArtistWishSelection, (int)value_ArtistWishSelection);
			config.Set(key_CurrentSimpleModeAO, value_CurrentSimpleModeAO);
			config.Set(key_CurrentSimpleModeRT, value_CurrentSimpleModeRT);
			config.Set(key_DisplayOwnTracksTooChecked, value_DisplayOwnTracksTooChecked);
			config.Set(key_RemoveFulFilledWishes, value_RemoveFulFilledWishes);
			config.Set(key_SimpleWishSettingsAO, value_SimpleWishSettingsAO);
			config.Set(key_SimpleWishSettingsRT, value_SimpleWishSettingsRT);
			config.Set(key_TrackNameWishSelection, (int)value_TrackNameWishSelection);
			config.Set(key_AutoShowSmartPlaylists, value_AutoShowSmartPlaylists);
			config.Set(key_AutostartHunting, value_AutostartHunting);
			config.Set(key_MediaSource, value_MediaSource);
			config.Set(key_MediaType, value_MediaType);
			config.Set(key_RadioWishHunting, value_RadioWishHunting);
			config.Set(key_RadioWishHuntingAAC, value_RadioWishHuntingAAC);
			config.Set(key_RadioWishHuntingAACMinBitrate, value_RadioWishHuntingAACMinBitrate);
			config.Set(key_RadioWishHuntingMP3, value_RadioWishHuntingMP3);
			config.Set(key_RadioWishHuntingMP3MinBitrate, value_RadioWishHuntingMP3MinBitrate);
			config.Set(key_RadioWishHuntingPerfectCutOnly, value_RadioWishHuntingPerfectCutOnly);
			config.Set(key_WebWishHunting, value_WebWishHunting);
			config.Set(key_WebWishHuntingAudio, value_WebWishHuntingAudio);
			config.Set(key_WebWishHuntingAudioFromVideo, value_WebWishHuntingAudioFromVideo);
			config.Set(key_WebWishHuntingMusicVideo, value_WebWishHuntingMusicVideo);
			config.Set(key_WishCommunityUrl, value_WishCommunityUrl);
			config.Set(key_WishGroup, value_WishGroup);
			config.Set(key_WishlistFulfillmentConfigurationDialog, value_WishlistFulfillmentConfigurationDialog);
			config.Set(key_TwoColumnsView, value_TwoColumnsView);
		}
		#endregion

		#region ResetToDefaults
		/// <summary>
		/// Reset all 'own' config values to their registered defaults.
		/// </summary>
		public void ResetToDefaults()
		{
			// Goes through the property setters rather than the fields, so an online instance
			// writes each default to the store at once, while an offline one only changes its
			// fields until SaveToConfig runs.
			MaxRadioReconnectAttempts = 3;
			// loadAll equals 2, the value registered in RegisterConfigValues.
			ArtistWishSelection = eArtistWishSelection.loadAll;
			CurrentSimpleModeAO = 3;
			CurrentSimpleModeRT = 3;
			DisplayOwnTracksTooChecked = true;
			RemoveFulFilledWishes = false;
			SimpleWishSettingsAO = true;
			SimpleWishSettingsRT = true;
			// focusOriginalOrSimilar equals 1, the registered default.
			TrackNameWishSelection = eTrackNameWishSelection.focusOriginalOrSimilar;
			AutoShowSmartPlaylists = false;
			AutostartHunting = false;
			MediaSource = 3;
			MediaType = 3;
			RadioWishHunting = true;
			RadioWishHuntingAAC = false;
			RadioWishHuntingAACMinBitrate = 96;
			RadioWishHuntingMP3 = true;
			RadioWishHuntingMP3MinBitrate = 128;
			RadioWishHuntingPerfectCutOnly = false;
			WebWishHunting = true;
			WebWishHuntingAudio = false;
			WebWishHuntingAudioFromVideo = false;
			WebWishHuntingMusicVideo = false;
			// Must stay identical to the default registered for this key.
			WishCommunityUrl = @"http://wishes.example/share_wishlist/";
			WishGroup = @"";
			WishlistFulfillmentConfigurationDialog = true;
			TwoColumnsView = false;
		}

		#endregion

		#region Register and validate keys
		/// <summary>
		/// Adds the section of a key to the set of sections this class reacts on
		/// </summary>
		/// <param name="key">A fully qualified or relative config key</param>
		private void AddMyKey(string key)
		{
			// Receive the section and name parts of the key from SplitKey; only the section is
			// kept.
			string section;
			string name;
			// When SplitKey returns false, the key adds nothing and its section is not recorded.
			// Sections are uppercased so that IsKeyMine, which uppercases the incoming key,
			// compares case-insensitively; the HashSet makes repeat sections from keys that share
			// one a no-op.
			if (ConfigChangeEventArgs.SplitKey(key, out section, out name))
				mySections.Add(section.ToUpper());
		}

		/// <summary>
		/// Tests, whether a given key belongs to this class. 
		/// </summary>
		public bool IsKeyMine(string key)
		{
			// Null or empty keys are rejected first, which also keeps ToUpper below from being
			// called on null.
			if (String.IsNullOrEmpty(key))
				return false;
			// The whole key is uppercased, to match the uppercase sections stored by AddMyKey.
			string sectionFull = key.ToUpper();
			foreach (string mySection in mySections)
			{
				// Matching is by prefix rather than by splitting the key, so any key whose
				// uppercase form begins with a recorded section returns true, and the loop stops
				// at the first match.
				if (sectionFull.StartsWith(mySection))
					return true;
			}
			// Reached when no section matches, including every call made before
			// RegisterConfigValues has filled mySections.
			return false;
		}
		#endregion Register and validate keys

	}

}
