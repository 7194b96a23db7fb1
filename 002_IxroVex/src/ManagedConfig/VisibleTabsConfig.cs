using System;
using System.Collections.Generic;
using System.Linq;
using BelsaTra.BaseServicesNet;

namespace ManagedConfig
{
	/// <summary>
	/// Managed Config File for 'VisibleTabs'.
	/// </summary>
	public class VisibleTabsConfig
	{
		IConfig config;			// reference to the singleton
		bool onlineMode = false;	// true iff values are kept in sync with real value in the config

		/// <summary>
		/// return the (singleton) instance of the API
		/// </summary>
		public static VisibleTabsConfig Instance
		{
			get; private set;
		}

		/// <summary>
		/// Constructor. If onlineMode = true, saving/loading is automatically done through CFG class, otherwise through SaveToConfig/LoadFromConfig
		/// </summary>
		static VisibleTabsConfig ()
		{
			VisibleTabsConfig.Instance = new VisibleTabsConfig(true);
		}
		HashSet<string> mySections = new HashSet<string> ();
		public VisibleTabsConfig(bool onlineMode = false)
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
			// Nothing is registered here. Each per-tab key is registered lazily with the default
			// false on its first get or set.
			AddMyKey("USER.VisibleTabs.TabHidden");
		}



		/// <summary>
		/// Gettet/Setter for the configvalue 'TabHidden'
		/// </summary>
		public bool GetTabHidden(string keyTerminator)
		{
			// An offline instance never touches the store and reports every tab as shown.
			if (!onlineMode) 
				return false;
			// Builds one key per tab from the group key and keyTerminator, so each tab has its own
			// flag.
			var key = config.BuildKey("USER.VisibleTabs.TabHidden", keyTerminator);
            // Registers a missing key before reading it, so an unseen tab reads as false, meaning
            // not hidden.
            if (!config.HasRegisteredKey(key))
            {
                Config.Instance.Register(key, false);
            }
			return config.Is(key);
		}
		public void SetTabHidden(string keyTerminator, bool newValue)
		{
            // Offline instances drop the change entirely; their SaveToConfig writes nothing, so
            // the store is never updated from them.
            if (!onlineMode) 
                return;

			var key = config.BuildKey("USER.VisibleTabs.TabHidden", keyTerminator);
            // Registers the key before setting it, so a tab that was never read can still be
            // stored.
            if (!config.HasRegisteredKey(key))
            {
                Config.Instance.Register(key, false);
            }
            config.Set(key, newValue);
		}

		/// <summary>
		/// Load configvalues from config
		/// </summary>
		private void LoadFromConfig()
		{
		}

		/// <summary>
		/// save configvalues to config
		/// </summary>
		public void SaveToConfig()
		{
		}

		/// <summary>
		/// reset configvalues to defaults
		/// </summary>
		public void ResetToDefaults()
		{
            // Resets the whole group at once instead of key by key. Only tab keys already
            // registered can be affected, and offline mode does nothing.
            if (onlineMode)
                config.SetByGroup("USER.VisibleTabs.TabHidden", (object) false);
		}

		private void AddMyKey(string key)
		{
			string section,subsection;
			if (ConfigChangeEventArgs.SplitKey(key, out section, out subsection))		// Eg. "section.subsection"
				mySections.Add(section.ToUpper());
		}
		public bool IsKeyMine(string key)
		{
			if (string.IsNullOrEmpty(key))
				return false;
			string ukey = key.ToUpper();
			foreach (var section in mySections)
				if (ukey.StartsWith(section))
					return true;
			return false;
		}
	}
}
