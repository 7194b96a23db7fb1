/*
 * Holds the search-music settings as typed properties over a shared configuration store, each tied
 * to a constant key under a USER or MACHINE prefix. RegisterConfigValues registers every key with
 * its default and records the key's section, so IsKeyMine can later tell whether a key belongs to
 * this set. An instance works in one of two modes fixed at construction: online, where each getter
 * reads the store and each setter writes it at once, or offline, where the constructor loads a
 * snapshot, edits stay in private fields and SaveToConfig pushes them back. The static Instance is
 * the online one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BelsaTra.BaseServicesNet;

namespace ManagedConfig
{
	/// <summary>
	/// Managed Config File for 'SearchMusic'.
	/// </summary>
	public class CSearchMusicConfig
	{
		/// <summary>
		/// Taken from Config.Instance in the constructor; every property, LoadFromConfig and
		/// SaveToConfig go through this reference.
		/// </summary>
		IConfig config;			// reference to the singleton
		/// <summary>
		/// Set only in the constructor and never changed afterwards, so an instance cannot switch
		/// between cached and write-through behaviour.
		/// </summary>
		bool onlineMode = false;	// true iff values are kept in sync with real value in the config

		// Config keys
		public const string key_MaxDownloadRetryCount = "USER.MVR_Settings.MaxDownloadRetryCount";
		/// <summary>
		/// Every key keeps the three-part prefix.section.name form, which AddMyKey relies on when
		/// it splits the key.
		/// </summary>
		public const string key_IsShowingOnlyTopHits = "USER.MVR_Settings.IsShowingOnlyTopHits";
		public const string key_IsHidingRareMatches = "USER.MVR_Settings.IsHidingRareMatches";
		public const string key_MusicClipsTypeFilter = "USER.MVR_Settings.MusicClipsTypeFilter";
		public const string key_IsDownloadConfDlgEnabled = "USER.MVR_Settings.IsDownloadConfDlgEnabled";
		public const string key_IsSearchResultsExactMatching = "USER.MVR_Settings.IsSearchResultsExactMatching";
		public const string key_IsTracksFromMusicCollectionAllowed = "USER.MVR_Settings.IsTracksFromMusicCollectionAllowed";
		public const string key_IsRankedViewAutoplayEnabled = "USER.MVR_Settings.IsRankedViewAutoplayEnabled";
		public const string key_IsSearchVABVisible = "USER.MVR_Settings.IsSearchVABVisible";
		public const string key_IsSearchVABInitialized = "USER.MVR_Settings.IsSearchVABInitialized";
		public const string key_IsBestOnly = "USER.MVR_Settings.IsBestOnly";
		public const string key_IsHitOrder = "USER.MVR_Settings.IsHitOrder";
		public const string key_Target = "USER.MVR_Settings.Target";
		/// <summary>
		/// From here the keys use the MACHINE prefix instead of USER; both kinds go through the
		/// same registration and properties.
		/// </summary>
		public const string key_UserSearchAndRecordForumUrl = "MACHINE.MVR_Settings.UserSearchAndRecordForumUrl";
		public const string key_CacheServerUrl = "MACHINE.MVR_Settings.CacheServerUrl";
		public const string key_IsCacheComNoCompressionForced = "MACHINE.MVR_Settings.IsCacheComNoCompressionForced";
		public const string key_MaxManualSearchDurationSec = "MACHINE.MVR_Settings.MaxManualSearchDurationSec";
		// Config values: if onlineMode, these values represent cached values, otherwise the actual values
		int value_MaxDownloadRetryCount;
		/// <summary>
		/// In the online instance each field keeps its type default (0, false or null) until its
		/// property is first read or written, because the constructor skips LoadFromConfig in that
		/// mode.
		/// </summary>
		bool value_IsShowingOnlyTopHits;
		bool value_IsHidingRareMatches;
		int value_MusicClipsTypeFilter;
		bool value_IsDownloadConfDlgEnabled;
		bool value_IsSearchResultsExactMatching;
		bool value_IsTracksFromMusicCollectionAllowed;
		bool value_IsRankedViewAutoplayEnabled;
		bool value_IsSearchVABVisible;
		bool value_IsSearchVABInitialized;
		bool value_IsBestOnly;
		bool value_IsHitOrder;
		string value_Target;
		string value_UserSearchAndRecordForumUrl;
		string value_CacheServerUrl;
		bool value_IsCacheComNoCompressionForced;
		int value_MaxManualSearchDurationSec;
/// <summary>
        /// return the (singleton) instance of the API
        /// </summary>
		public static CSearchMusicConfig Instance
		{
			// The setter is private, so the static constructor is the only place that assigns the
			// shared instance.
			get; private set;
		}

		/// <summary>
		/// Constructor. If onlineMode = true, saving/loading is automatically done through CFG class, otherwise through SaveToConfig/LoadFromConfig
		/// </summary>
		static CSearchMusicConfig ()
		{
			// Runs once, when the type is first used, so every caller of Instance shares one
			// online instance that reads and writes the store directly.
			CSearchMusicConfig.Instance = new CSearchMusicConfig(true);
		}
		/// <summary>
		/// Upper-cased section names, filled only by AddMyKey during RegisterConfigValues; until
		/// that runs the set is empty and IsKeyMine returns false for every key.
		/// </summary>
		HashSet<string> mySections = new HashSet<string> ();
		/// <summary>
		/// Called with no argument this gives an offline instance, whose values are read from the
		/// store once here and afterwards change only through its setters or another load.
		/// </summary>
		public CSearchMusicConfig(bool onlineMode = false)
		{
			config = Config.Instance;
			this.onlineMode = onlineMode;
			// Only offline instances need a snapshot; online getters always fetch the current
			// stored value.
			if (!onlineMode)
				LoadFromConfig();
		}

		/// <summary>
		/// Registration of configvalues
		/// </summary>
		public void RegisterConfigValues()
		{
			// Each key is registered with its default and then passed to AddMyKey, so a key added
			// here needs both calls; the defaults match the values that ResetToDefaults assigns.
			Config.Instance.Register(key_MaxDownloadRetryCount, 1);	
            AddMyKey(key_MaxDownloadRetryCount);
            Config.Instance.Register(key_IsShowingOnlyTopHits, false);	
            AddMyKey(key_IsShowingOnlyTopHits);
            Config.Instance.Register(key_IsHidingRareMatches, false);	
            AddMyKey(key_IsHidingRareMatches);
            Config.Instance.Register(key_MusicClipsTypeFilter, 0);	
            AddMyKey(key_MusicClipsTypeFilter);
            Config.Instance.Register(key_IsDownloadConfDlgEnabled, true);	
            AddMyKey(key_IsDownloadConfDlgEnabled);
            Config.Instance.Register(key_IsSearchResultsExactMatching, false);	
            AddMyKey(key_IsSearchResultsExactMatching);
            Config.Instance.Register(key_IsTracksFromMusicCollectionAllowed, true);	
            AddMyKey(key_IsTracksFromMusicCollectionAllowed);
            Config.Instance.Register(key_IsRankedViewAutoplayEnabled, false);	
            AddMyKey(key_IsRankedViewAutoplayEnabled);
            Config.Instance.Register(key_IsSearchVABVisible, false);	
            AddMyKey(key_IsSearchVABVisible);
            Config.Instance.Register(key_IsSearchVABInitialized, false);	
            AddMyKey(key_IsSearchVABInitialized);
            Config.Instance.Register(key_IsBestOnly, true);	
            AddMyKey(key_IsBestOnly);
            Config.Instance.Register(key_IsHitOrder, true);	
            AddMyKey(key_IsHitOrder);
            Config.Instance.Register(key_Target, "audio");	
            AddMyKey(key_Target);
            Config.Instance.Register(key_UserSearchAndRecordForumUrl, "http://vendor.example/audioplugins");	
            AddMyKey(key_UserSearchAndRecordForumUrl);
            Config.Instance.Register(key_CacheServerUrl, "http://cache-v8.clipcache.example/vrcache/");	
            AddMyKey(key_CacheServerUrl);
            Config.Instance.Register(key_IsCacheComNoCompressionForced, false);	
            AddMyKey(key_IsCacheComNoCompressionForced);
            Config.Instance.Register(key_MaxManualSearchDurationSec, 240);	
            AddMyKey(key_MaxManualSearchDurationSec);
		}

		/// <summary>
		/// Same pattern for every property: online, the getter re-reads the store and refreshes the
		/// field, and the setter writes the store. For example, after setting 3, a later get
		/// returns 5 if the store was changed to 5 elsewhere. Offline, setting 3 changes only the
		/// field, and the store keeps its old value until SaveToConfig.
		/// </summary>
		public int MaxDownloadRetryCount
		{
			// The read call matches the property type: GetInt for int, Is for bool and GetString
			// for string properties.
			get { if (onlineMode) value_MaxDownloadRetryCount = config.GetInt(key_MaxDownloadRetryCount); return value_MaxDownloadRetryCount; }
			set { value_MaxDownloadRetryCount = value; if (onlineMode) config.Set(key_MaxDownloadRetryCount, value_MaxDownloadRetryCount); }
		}
		public bool IsShowingOnlyTopHits
		{
			get { if (onlineMode) value_IsShowingOnlyTopHits = config.Is(key_IsShowingOnlyTopHits); return value_IsShowingOnlyTopHits; }
			set { value_IsShowingOnlyTopHits = value; if (onlineMode) config.Set(key_IsShowingOnlyTopHits, value_IsShowingOnlyTopHits); }
		}
		public bool IsHidingRareMatches
		{
			get { if (onlineMode) value_IsHidingRareMatches = config.Is(key_IsHidingRareMatches); return value_IsHidingRareMatches; }
			set { value_IsHidingRareMatches = value; if (onlineMode) config.Set(key_IsHidingRareMatches, value_IsHidingRareMatches); }
		}
		public int MusicClipsTypeFilter
		{
			get { if (onlineMode) value_MusicClipsTypeFilter = config.GetInt(key_MusicClipsTypeFilter); return value_MusicClipsTypeFilter; }
			set { value_MusicClipsTypeFilter = value; if (onlineMode) config.Set(key_MusicClipsTypeFilter, value_MusicClipsTypeFilter); }
		}
		public bool IsDownloadConfDlgEnabled
		{
			get { if (onlineMode) value_IsDownloadConfDlgEnabled = config.Is(key_IsDownloadConfDlgEnabled); return value_IsDownloadConfDlgEnabled; }
			set { value_IsDownloadConfDlgEnabled = value; if (onlineMode) config.Set(key_IsDownloadConfDlgEnabled, value_IsDownloadConfDlgEnabled); }
		}
		public bool IsSearchResultsExactMatching
		{
			get { if (onlineMode) value_IsSearchResultsExactMatching = config.Is(key_IsSearchResultsExactMatching); return value_IsSearchResultsExactMatching; }
			set { value_IsSearchResultsExactMatching = value; if (onlineMode) config.Set(key_IsSearchResultsExactMatching, value_IsSearchResultsExactMatching); }
		}
		public bool IsTracksFromMusicCollectionAllowed
		{
			get { if (onlineMode) value_IsTracksFromMusicCollectionAllowed = config.Is(key_IsTracksFromMusicCollectionAllowed); return value_IsTracksFromMusicCollectionAllowed; }
			set { value_IsTracksFromMusicCollectionAllowed = value; if (onlineMode) config.Set(key_IsTracksFromMusicCollectionAllowed, value_IsTracksFromMusicCollectionAllowed); }
		}
		public bool IsRankedViewAutoplayEnabled
		{
			get { if (onlineMode) value_IsRankedViewAutoplayEnabled = config.Is(key_IsRankedViewAutoplayEnabled); return value_IsRankedViewAutoplayEnabled; }
			set { value_IsRankedViewAutoplayEnabled = value; if (onlineMode) config.Set(key_IsRankedViewAutoplayEnabled, value_IsRankedViewAutoplayEnabled); }
		}
		public bool IsSearchVABVisible
		{
			get { if (onlineMode) value_IsSearchVABVisible = config.Is(key_IsSearchVABVisible); return value_IsSearchVABVisible; }
			set { value_IsSearchVABVisible = value; if (onlineMode) config.Set(key_IsSearchVABVisible, value_IsSearchVABVisible); }
		}
		public bool IsSearchVABInitialized
		{
			get { if (onlineMode) value_IsSearchVABInitialized = config.Is(key_IsSearchVABInitialized); return value_IsSearchVABInitialized; }
			set { value_IsSearchVABInitialized = value; if (onlineMode) config.Set(key_IsSearchVABInitialized, value_IsSearchVABInitialized); }
		}
		public bool IsBestOnly
		{
			get { if (onlineMode) value_IsBestOnly = config.Is(key_IsBestOnly); return value_IsBestOnly; }
			set { value_IsBestOnly = value; if (onlineMode) config.Set(key_IsBestOnly, value_IsBestOnly); }
		}
		public bool IsHitOrder
		{
			get { if (onlineMode) value_IsHitOrder = config.Is(key_IsHitOrder); return value_IsHitOrder; }
			set { value_IsHitOrder = value; if (onlineMode) config.Set(key_IsHitOrder, value_IsHitOrder); }
		}
		public string Target
		{
			get { if (onlineMode) value_Target = config.GetString(key_Target); return value_Target; }
			set { value_Target = value; if (onlineMode) config.Set(key_Target, value_Target); }
		}
		public string UserSearchAndRecordForumUrl
		{
			get { if (onlineMode) value_UserSearchAndRecordForumUrl = config.GetString(key_UserSearchAndRecordForumUrl); return value_UserSearchAndRecordForumUrl; }
			set { value_UserSearchAndRecordForumUrl = value; if (onlineMode) config.Set(key_UserSearchAndRecordForumUrl, value_UserSearchAndRecordForumUrl); }
		}
		public string CacheServerUrl
		{
			get { if (onlineMode) value_CacheServerUrl = config.GetString(key_CacheServerUrl); return value_CacheServerUrl; }
			set { value_CacheServerUrl = value; if (onlineMode) config.Set(key_CacheServerUrl, value_CacheServerUrl); }
		}
		public bool IsCacheComNoCompressionForced
		{
			get { if (onlineMode) value_IsCacheComNoCompressionForced = config.Is(key_IsCacheComNoCompressionForced); return value_IsCacheComNoCompressionForced; }
			set { value_IsCacheComNoCompressionForced = value; if (onlineMode) config.Set(key_IsCacheComNoCompressionForced, value_IsCacheComNoCompressionForced); }
		}
		public int MaxManualSearchDurationSec
		{
			get { if (onlineMode) value_MaxManualSearchDurationSec = config.GetInt(key_MaxManualSearchDurationSec); return value_MaxManualSearchDurationSec; }
			set { value_MaxManualSearchDurationSec = value; if (onlineMode) config.Set(key_MaxManualSearchDurationSec, value_MaxManualSearchDurationSec); }
		}
		
		/// <summary>
		/// Load configvalues from config
		/// </summary>
		private void LoadFromConfig()
		{
			// Reads every key into its field with the same typed call its property getter uses;
			// being private, it runs only from the constructor in offline mode.
			value_MaxDownloadRetryCount = config.GetInt(key_MaxDownloadRetryCount);
			value_IsShowingOnlyTopHits = config.Is(key_IsShowingOnlyTopHits);
			value_IsHidingRareMatches = config.Is(key_IsHidingRareMatches);
			value_MusicClipsTypeFilter = config.GetInt(key_MusicClipsTypeFilter);
			value_IsDownloadConfDlgEnabled = config.Is(key_IsDownloadConfDlgEnabled);
			value_IsSearchResultsExactMatching = config.Is(key_IsSearchResultsExactMatching);
			value_IsTracksFromMusicCollectionAllowed = config.Is(key_IsTracksFromMusicCollectionAllowed);
			value_IsRankedViewAutoplayEnabled = config.Is(key_IsRankedViewAutoplayEnabled);
			value_IsSearchVABVisible = config.Is(key_IsSearchVABVisible);
			value_IsSearchVABInitialized = config.Is(key_IsSearchVABInitialized);
			value_IsBestOnly = config.Is(key_IsBestOnly);
			value_IsHitOrder = config.Is(key_IsHitOrder);
			value_Target = config.GetString(key_Target);
			value_UserSearchAndRecordForumUrl = config.GetString(key_UserSearchAndRecordForumUrl);
			value_CacheServerUrl = config.GetString(key_CacheServerUrl);
			value_IsCacheComNoCompressionForced = config.Is(key_IsCacheComNoCompressionForced);
			value_MaxManualSearchDurationSec = config.GetInt(key_MaxManualSearchDurationSec);
		}

		/// <summary>
		/// save configvalues to config
		/// </summary>
		public void SaveToConfig()
		{
			// Writes every field to the store as it stands, without reading the store first; this
			// is how an offline instance makes its edits visible to others.
			config.Set(key_MaxDownloadRetryCount, value_MaxDownloadRetryCount);
			config.Set(key_IsShowingOnlyTopHits, value_IsShowingOnlyTopHits);
			config.Set(key_IsHidingRareMatches, value_IsHidingRareMatches);
			config.Set(key_MusicClipsTypeFilter, value_MusicClipsTypeFilter);
			config.Set(key_IsDownloadConfDlgEnabled, value_IsDownloadConfDlgEnabled);
			config.Set(key_IsSearchResultsExactMatching, value_IsSearchResultsExactMatching);
			config.Set(key_IsTracksFromMusicCollectionAllowed, value_IsTracksFromMusicCollectionAllowed);
			config.Set(key_IsRankedViewAutoplayEnabled, value_IsRankedViewAutoplayEnabled);
			config.Set(key_IsSearchVABVisible, value_IsSearchVABVisible);
			config.Set(key_IsSearchVABInitialized, value_IsSearchVABInitialized);
			config.Set(key_IsBestOnly, value_IsBestOnly);
			config.Set(key_IsHitOrder, value_IsHitOrder);
			config.Set(key_Target, value_Target);
			config.Set(key_UserSearchAndRecordForumUrl, value_UserSearchAndRecordForumUrl);
			config.Set(key_CacheServerUrl, value_CacheServerUrl);
			config.Set(key_IsCacheComNoCompressionForced, value_IsCacheComNoCompressionForced);
			config.Set(key_MaxManualSearchDurationSec, value_MaxManualSearchDurationSec);
		}

		/// <summary>
		/// reset configvalues to defaults
		/// </summary>
		public void ResetToDefaults()
		{
			// Assigns through the properties rather than the fields, so online the defaults go
			// straight to the store, while offline they stay in the fields until SaveToConfig.
			MaxDownloadRetryCount = 1;
			IsShowingOnlyTopHits = false;
			IsHidingRareMatches = false;
			MusicClipsTypeFilter = 0;
			IsDownloadConfDlgEnabled = true;
			IsSearchResultsExactMatching = false;
			IsTracksFromMusicCollectionAllowed = true;
			IsRankedViewAutoplayEnabled = false;
			IsSearchVABVisible = false;
			IsSearchVABInitialized = false;
			IsBestOnly = true;
			IsHitOrder = true;
			Target = "audio";
			UserSearchAndRecordForumUrl = "http://vendor.example/audioplugins";
			CacheServerUrl = "http://cache-v8.clipcache.example/vrcache/";
			IsCacheComNoCompressionForced = false;
			MaxManualSearchDurationSec = 240;
		}

		/// <summary>
		/// Records the section of a registered key so that IsKeyMine can later recognise keys from
		/// the same section.
		/// </summary>
		private void AddMyKey(string key)
		{
			string section,subsection;
			// A section is added only when SplitKey reports success, and it is upper-cased so the
			// comparison in IsKeyMine ignores case; duplicates collapse in the set.
			if (ConfigChangeEventArgs.SplitKey(key, out section, out subsection))		// Eg. "section.subsection"
				mySections.Add(section.ToUpper());
		}
		public bool IsKeyMine(string key)
		{
			// Null or empty keys never match, and the section set is not scanned for them.
			if (string.IsNullOrEmpty(key))
				return false;
			// Upper-casing the input as well makes the match case-insensitive: if mySections holds
			// "USER", then "user.mvr_settings.istarget" becomes "USER.MVR_SETTINGS.ISTARGET",
			// which starts with "USER", so the result is true.
			string ukey = key.ToUpper();
			// The test is a plain prefix match on the stored section text, and the first section
			// that matches ends the loop.
			foreach (var section in mySections)
				if (ukey.StartsWith(section))
					return true;
			// Also reached whenever RegisterConfigValues has not been called yet, because the set
			// is still empty.
			return false;
		}
	}
}
