/*
 * Exposes the TV-program settings as typed properties over the shared configuration store, each
 * backed by a constant USER key. RegisterConfigValues registers the keys with defaults and records
 * their sections for IsKeyMine. An online instance, such as the static Instance, reads and writes
 * the store on every property access, while an offline one loads a snapshot in its constructor and
 * writes back only through SaveToConfig.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelsaTra.BaseServicesNet;

namespace ManagedConfig
{
	/// <summary>
	/// Managed Config File for 'TVPrograms'.
	/// </summary>
	public class TVProgramsConfig
	{
		IConfig config;			// reference to the singleton
		bool onlineMode = false;	// true iff values are kept in sync with real value in the config

		// Config keys
		public const string key_MinimalDuration = "USER.TVPrograms.MinimalDuration";
		public const string key_UseMinimalDurationFilter = "USER.TVPrograms.UseMinimalDurationFilter";
		public const string key_PlayWithTormeraPlayer = "USER.TVPrograms.PlayWithTormeraPlayer";
		public const string key_UseViewportWithInternalPlayer = "USER.TVPrograms.UseViewportWithInternalPlayer";
		public const string key_ShowViewportOptionDialog = "USER.TVPrograms.ShowViewportOptionDialog";
		public const string key_ShowTwoColumnsView = "USER.TVPrograms.ShowTwoColumnsView";
		// Config values: if onlineMode, these values represent cached values, otherwise the actual values
		int value_MinimalDuration;
		bool value_UseMinimalDurationFilter;
		bool value_PlayWithTormeraPlayer;
		bool value_UseViewportWithInternalPlayer;
		bool value_ShowViewportOptionDialog;
		bool value_ShowTwoColumnsView;
		/// <summary>
		/// return the (singleton) instance of the API
		/// </summary>
		public static TVProgramsConfig Instance
		{
			// Assigned only by the static constructor, which makes the shared instance an online
			// one.
			get; private set;
		}

		/// <summary>
		/// Constructor. If onlineMode = true, saving/loading is automatically done through CFG class, otherwise through SaveToConfig/LoadFromConfig
		/// </summary>
		static TVProgramsConfig ()
		{
			// Runs once, on first use of the type, so every caller of Instance shares one
			// write-through instance.
			TVProgramsConfig.Instance = new TVProgramsConfig(true);
		}
		/// <summary>
		/// Filled only by AddMyKey during RegisterConfigValues; while it is empty IsKeyMine returns
		/// false for every key.
		/// </summary>
		HashSet<string> mySections = new HashSet<string> ();
		/// <summary>
		/// Defaults to offline, in which case the current stored values are copied into the fields
		/// once here.
		/// </summary>
		public TVProgramsConfig(bool onlineMode = false)
		{
			config = Config.Instance;
			this.onlineMode = onlineMode;
			if (!onlineMode)
				LoadFromConfig();
		}

		/// <summary>
		/// Registration of configvalues
		/// </summary>
		public void RegisterConfigValues()
		{
			// Register and AddMyKey are called in pairs for each key; the defaults passed here
			// match those in ResetToDefaults.
			Config.Instance.Register(key_MinimalDuration, 5);	
            AddMyKey(key_MinimalDuration);
            Config.Instance.Register(key_UseMinimalDurationFilter, true);	
            AddMyKey(key_UseMinimalDurationFilter);
            Config.Instance.Register(key_PlayWithTormeraPlayer, true);	
            AddMyKey(key_PlayWithTormeraPlayer);
            Config.Instance.Register(key_UseViewportWithInternalPlayer, true);	
            AddMyKey(key_UseViewportWithInternalPlayer);
            Config.Instance.Register(key_ShowViewportOptionDialog, true);	
            AddMyKey(key_ShowViewportOptionDialog);
            Config.Instance.Register(key_ShowTwoColumnsView, true);	
            AddMyKey(key_ShowTwoColumnsView);
		}

		/// <summary>
		/// Online, get re-reads the store and set writes it at once; offline, both touch only the
		/// field. For example, offline, setting 10 leaves the stored value at its old number until
		/// SaveToConfig runs.
		/// </summary>
		public int MinimalDuration
		{
			get { if (onlineMode) value_MinimalDuration = config.GetInt(key_MinimalDuration); return value_MinimalDuration; }
			set { value_MinimalDuration = value; if (onlineMode) config.Set(key_MinimalDuration, value_MinimalDuration); }
		}
		public bool UseMinimalDurationFilter
		{
			get { if (onlineMode) value_UseMinimalDurationFilter = config.Is(key_UseMinimalDurationFilter); return value_UseMinimalDurationFilter; }
			set { value_UseMinimalDurationFilter = value; if (onlineMode) config.Set(key_UseMinimalDurationFilter, value_UseMinimalDurationFilter); }
		}
		public bool PlayWithTormeraPlayer
		{
			get { if (onlineMode) value_PlayWithTormeraPlayer = config.Is(key_PlayWithTormeraPlayer); return value_PlayWithTormeraPlayer; }
			set { value_PlayWithTormeraPlayer = value; if (onlineMode) config.Set(key_PlayWithTormeraPlayer, value_PlayWithTormeraPlayer); }
		}
		public bool UseViewportWithInternalPlayer
		{
			get { if (onlineMode) value_UseViewportWithInternalPlayer = config.Is(key_UseViewportWithInternalPlayer); return value_UseViewportWithInternalPlayer; }
			set { value_UseViewportWithInternalPlayer = value; if (onlineMode) config.Set(key_UseViewportWithInternalPlayer, value_UseViewportWithInternalPlayer); }
		}
		public bool ShowViewportOptionDialog
		{
			get { if (onlineMode) value_ShowViewportOptionDialog = config.Is(key_ShowViewportOptionDialog); return value_ShowViewportOptionDialog; }
			set { value_ShowViewportOptionDialog = value; if (onlineMode) config.Set(key_ShowViewportOptionDialog, value_ShowViewportOptionDialog); }
		}
		public bool ShowTwoColumnsView
		{
			get { if (onlineMode) value_ShowTwoColumnsView = config.Is(key_ShowTwoColumnsView); return value_ShowTwoColumnsView; }
			set { value_ShowTwoColumnsView = value; if (onlineMode) config.Set(key_ShowTwoColumnsView, value_ShowTwoColumnsView); }
		}
		
		/// <summary>
		/// Load configvalues from config
		/// </summary>
		private void LoadFromConfig()
		{
			// Runs only from the offline constructor and uses the same typed reads as the getters:
			// GetInt for the int, Is for the bools.
			value_MinimalDuration = config.GetInt(key_MinimalDuration);
			value_UseMinimalDurationFilter = config.Is(key_UseMinimalDurationFilter);
			value_PlayWithTormeraPlayer = config.Is(key_PlayWithTormeraPlayer);
			value_UseViewportWithInternalPlayer = config.Is(key_UseViewportWithInternalPlayer);
			value_ShowViewportOptionDialog = config.Is(key_ShowViewportOptionDialog);
			value_ShowTwoColumnsView = config.Is(key_ShowTwoColumnsView);
		}

		/// <summary>
		/// save configvalues to config
		/// </summary>
		public void SaveToConfig()
		{
			// Writes each cached field as it stands; offline instances publish their edits only
			// through this call.
			config.Set(key_MinimalDuration, value_MinimalDuration);
			config.Set(key_UseMinimalDurationFilter, value_UseMinimalDurationFilter);
			config.Set(key_PlayWithTormeraPlayer, value_PlayWithTormeraPlayer);
			config.Set(key_UseViewportWithInternalPlayer, value_UseViewportWithInternalPlayer);
			config.Set(key_ShowViewportOptionDialog, value_ShowViewportOptionDialog);
			config.Set(key_ShowTwoColumnsView, value_ShowTwoColumnsView);
		}

		/// <summary>
		/// reset configvalues to defaults
		/// </summary>
		public void ResetToDefaults()
		{
			// Goes through the properties, so online the defaults reach the store immediately and
			// offline they wait for SaveToConfig.
			MinimalDuration = 5;
			UseMinimalDurationFilter = true;
			PlayWithTormeraPlayer = true;
			UseViewportWithInternalPlayer = true;
			ShowViewportOptionDialog = true;
			ShowTwoColumnsView = true;
		}

		private void AddMyKey(string key)
		{
			string section,subsection;
			// Adds the upper-cased section only when SplitKey succeeds, so IsKeyMine can match
			// keys regardless of case.
			if (ConfigChangeEventArgs.SplitKey(key, out section, out subsection))		// Eg. "section.subsection"
				mySections.Add(section.ToUpper());
		}
		public bool IsKeyMine(string key)
		{
			// Null or empty keys are rejected before the section set is scanned.
			if (string.IsNullOrEmpty(key))
				return false;
			// Both sides are upper-cased, so a key matches if it starts with any recorded section
			// text in any letter case.
			string ukey = key.ToUpper();
			foreach (var section in mySections)
				if (ukey.StartsWith(section))
					return true;
			// Also the result for every key before RegisterConfigValues has filled the section
			// set.
			return false;
		}
	}
}
