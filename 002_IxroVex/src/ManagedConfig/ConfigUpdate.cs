/*
 * Wraps six settings of the shared config store (three machine, two global and one user key) as
 * typed properties, in one of two modes. In online mode each getter re-reads its key from the
 * store and each setter writes straight through. In offline mode the constructor snapshots all
 * values into private fields, setters change only those fields, and SaveToConfig writes them back.
 * RegisterConfigValues declares the keys with their defaults and records their sections, which
 * IsKeyMine later matches against.
 */
using System;
using System.Collections.Generic;

using BelsaTra.BaseServicesNet;

namespace ManagedConfig
{
	public class ConfigUpdate
	{
		/// <summary>
		/// Captured from Config.Instance once in the constructor; every property, LoadFromConfig
		/// and SaveToConfig use this reference, while RegisterConfigValues calls Config.Instance
		/// directly.
		/// </summary>
		private IConfig config;
		private bool onlineMode = false;
		public ConfigUpdate(bool onlineMode = false)
		{
			this.config = Config.Instance;
			this.onlineMode = onlineMode;
			// Only offline instances take a snapshot here; an online instance reads nothing at
			// construction.
			if (!onlineMode) { this.LoadFromConfig(); }
		}

		public const string key_PartnerId = "MACHINE.Common.PartnerId";
		public const string key_AffiliateId = "MACHINE.Common.AffiliateId";
		public const string key_UsageStatisticsUrl = "MACHINE.Common.UsageStatisticsUrl";
		public const string key_uuid = "GLOBAL.Update.uuid";
		public const string key_UsageCounter = "GLOBAL.Update.UsageCounter";
		public const string key_UuidUser = "USER.Update.UuidUser";

		/// <summary>
		/// Defaults given here must match those in ResetToDefaults. This is also the only place
		/// mySections is filled, so IsKeyMine returns false for every key until it has run.
		/// </summary>
		public void RegisterConfigValues()
		{
			Config.Instance.Register(key_PartnerId, "");
			AddMyKey(key_PartnerId);
			Config.Instance.Register(key_AffiliateId, "");
			AddMyKey(key_AffiliateId);
			Config.Instance.Register(key_UsageStatisticsUrl, "http://userstats.example/upload.php");
			AddMyKey(key_UsageStatisticsUrl);
			Config.Instance.Register(key_uuid, "");
			AddMyKey(key_uuid);
			Config.Instance.Register(key_UsageCounter, 0);
			AddMyKey(key_UsageCounter);
			Config.Instance.Register(key_UuidUser, "");
			AddMyKey(key_UuidUser);
		}
		public static ConfigUpdate Instance { get; private set; }

		/// <summary>
		/// The shared Instance is online, so its construction reads no values and does not depend
		/// on RegisterConfigValues having run first.
		/// </summary>
		static ConfigUpdate()
		{
			ConfigUpdate.Instance = new ConfigUpdate(true);
		}
		private string value_PartnerId;
		public string PartnerId
		{
			get
			{
				// In online mode the field is overwritten on each read, so it holds only the value
				// last fetched.
				if (this.onlineMode) { this.value_PartnerId = this.config.GetString(key_PartnerId); }
				return this.value_PartnerId;
			}
			set
			{
				this.value_PartnerId = value;
				// Offline, the new value stays in the field until SaveToConfig is called.
				if (this.onlineMode) { this.config.Set(key_PartnerId, this.value_PartnerId); }
			}
		}
		private string value_AffiliateId;
		public string AffiliateId
		{
			get
			{
				if (this.onlineMode) { this.value_AffiliateId = this.config.GetString(key_AffiliateId); }
				return this.value_AffiliateId;
			}
			set
			{
				this.value_AffiliateId = value;
				if (this.onlineMode) { this.config.Set(key_AffiliateId, this.value_AffiliateId); }
			}
		}
		private string value_UsageStatisticsUrl;
		public string UsageStatisticsUrl
		{
			get
			{
				if (this.onlineMode) { this.value_UsageStatisticsUrl = this.config.GetString(key_UsageStatisticsUrl); }
				return this.value_UsageStatisticsUrl;
			}
			set
			{
				this.value_UsageStatisticsUrl = value;
				if (this.onlineMode) { this.config.Set(key_UsageStatisticsUrl, this.value_UsageStatisticsUrl); }
			}
		}
		private string value_uuid;
		public string uuid
		{
			get
			{
				if (this.onlineMode) { this.value_uuid = this.config.GetString(key_uuid); }
				return this.value_uuid;
			}
			set
			{
				this.value_uuid = value;
				if (this.onlineMode) { this.config.Set(key_uuid, this.value_uuid); }
			}
		}
		/// <summary>
		/// The only integer setting here, so it is read with GetInt rather than GetString.
		/// </summary>
		private int value_UsageCounter;
		public int UsageCounter
		{
			get
			{
				if (this.onlineMode) { this.value_UsageCounter = this.config.GetInt(key_UsageCounter); }
				return this.value_UsageCounter;
			}
			set
			{
				this.value_UsageCounter = value;
				if (this.onlineMode) { this.config.Set(key_UsageCounter, this.value_UsageCounter); }
			}
		}
		private string value_UuidUser;
		public string UuidUser
		{
			get
			{
				if (this.onlineMode) { this.value_UuidUser = this.config.GetString(key_UuidUser); }
				return this.value_UuidUser;
			}
			set
			{
				this.value_UuidUser = value;
				if (this.onlineMode) { this.config.Set(key_UuidUser, this.value_UuidUser); }
			}
		}

		/// <summary>
		/// Called only from the constructor in offline mode, so later changes in the store are not
		/// seen by an offline instance.
		/// </summary>
		private void LoadFromConfig()
		{
			this.value_PartnerId = this.config.GetString(key_PartnerId);
			this.value_AffiliateId = this.config.GetString(key_AffiliateId);
			this.value_UsageStatisticsUrl = this.config.GetString(key_UsageStatisticsUrl);
			this.value_uuid = this.config.GetString(key_uuid);
			this.value_UsageCounter = this.config.GetInt(key_UsageCounter);
			this.value_UuidUser = this.config.GetString(key_UuidUser);
		}
		/// <summary>
		/// For an offline instance this is the only way edits reach the store; online, it rewrites
		/// values the setters have already written.
		/// </summary>
		public void SaveToConfig()
		{
			this.config.Set(key_PartnerId, this.value_PartnerId);
			this.config.Set(key_AffiliateId, this.value_AffiliateId);
			this.config.Set(key_UsageStatisticsUrl, this.value_UsageStatisticsUrl);
			this.config.Set(key_uuid, this.value_uuid);
			this.config.Set(key_UsageCounter, this.value_UsageCounter);
			this.config.Set(key_UuidUser, this.value_UuidUser);
		}

		/// <summary>
		/// Goes through the property setters, so an online instance writes each default to the
		/// store at once, while an offline one needs SaveToConfig afterwards.
		/// </summary>
		public void ResetToDefaults()
		{
			this.PartnerId = "";
			this.AffiliateId = "";
			this.UsageStatisticsUrl = "http://userstats.example/upload.php";
			this.uuid = "";
			this.UsageCounter = 0;
			this.UuidUser = "";
		}

		/// <summary>
		/// Upper-cased section names taken from the registered keys; a HashSet, so sections shared
		/// by several keys are stored once.
		/// </summary>
		private HashSet<string> mySections = new HashSet<string>();
		private void AddMyKey(string key)
		{
			string section, subKey;
			// Keys that SplitKey cannot split add no section.
			if (ConfigChangeEventArgs.SplitKey(key, out section, out subKey) == true)
			{
				mySections.Add(section.ToUpper());
			}
		}

		public bool IsKeyMine(string key)
		{
			if (String.IsNullOrEmpty(key) == true) return false;	//no key at all

			// Upper-casing both sides makes the match case-insensitive. It is a plain prefix test:
			// if a stored section is S, any key whose upper-cased text starts with S counts as
			// mine.
			string key2=key.ToUpper();
			foreach (string mySection in mySections)
			{
				if (key2.StartsWith(mySection)) return true;
			}
			return false;
		}
	}
}
