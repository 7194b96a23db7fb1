/*
 * Exposes six integer job settings from the user section of the shared config store as typed
 * properties, either live or as a snapshot. An online instance, like the static Instance, reads
 * its key on every get and writes on every set. An offline instance copies all values at
 * construction, keeps edits in private fields and persists them only through SaveToConfig.
 * RegisterConfigValues declares each key with a default and records its section so that IsKeyMine
 * can recognise keys owned by this class.
 */
using System;
using System.Collections.Generic;

using BelsaTra.BaseServicesNet;

namespace ManagedConfig
{
	public class JobLimitConfig
	{
		/// <summary>
		/// Taken from Config.Instance at construction and used by all reads and writes except the
		/// registration calls.
		/// </summary>
		private IConfig config;
		/// <summary>
		/// Chooses between write-through access to the store and working on cached fields.
		/// </summary>
		private bool onlineMode = false;
		public JobLimitConfig(bool onlineMode = false)
		{
			this.config = Config.Instance;
			this.onlineMode = onlineMode;
			// An offline instance reads all six values now; an online one leaves the fields at
			// zero until first read.
			if (!onlineMode) { this.LoadFromConfig(); }
		}

		public const string key_JobType = "USER.RTUserSettings.JobType";
		public const string key_JobData = "USER.RTUserSettings.JobData";
		public const string key_JobTimeHour = "USER.RTUserSettings.JobTimeHour";
		public const string key_JobTimeMinutes = "USER.RTUserSettings.JobTimeMinutes";
		public const string key_JobEndTime = "USER.RTUserSettings.JobEndTime";
		public const string key_JobTrackCount = "USER.RTUserSettings.JobTrackCount";

		/// <summary>
		/// Registers defaults 4, 500, 12, 0, 60 and 250. ResetToDefaults repeats these numbers, so
		/// a change in one place must be mirrored in the other. Until this runs, mySections is
		/// empty and IsKeyMine rejects every key.
		/// </summary>
		public void RegisterConfigValues()
		{
			Config.Instance.Register(key_JobType, 4);
			AddMyKey(key_JobType);
			Config.Instance.Register(key_JobData, 500);
			AddMyKey(key_JobData);
			Config.Instance.Register(key_JobTimeHour, 12);
			AddMyKey(key_JobTimeHour);
			Config.Instance.Register(key_JobTimeMinutes, 0);
			AddMyKey(key_JobTimeMinutes);
			Config.Instance.Register(key_JobEndTime, 60);
			AddMyKey(key_JobEndTime);
			Config.Instance.Register(key_JobTrackCount, 250);
			AddMyKey(key_JobTrackCount);
		}
		public static JobLimitConfig Instance { get; private set; }

		/// <summary>
		/// Instance is created in online mode, so building it needs no registered values.
		/// </summary>
		static JobLimitConfig()
		{
			JobLimitConfig.Instance = new JobLimitConfig(true);
		}
		private int value_JobType;
		public int JobType
		{
			get
			{
				// Online, every read goes to the store and refreshes the cached field.
				if (this.onlineMode) { this.value_JobType = this.config.GetInt(key_JobType); }
				return this.value_JobType;
			}
			set
			{
				this.value_JobType = value;
				// Offline, the store is untouched until SaveToConfig.
				if (this.onlineMode) { this.config.Set(key_JobType, this.value_JobType); }
			}
		}
		private int value_JobData;
		public int JobData
		{
			get
			{
				if (this.onlineMode) { this.value_JobData = this.config.GetInt(key_JobData); }
				return this.value_JobData;
			}
			set
			{
				this.value_JobData = value;
				if (this.onlineMode) { this.config.Set(key_JobData, this.value_JobData); }
			}
		}
		private int value_JobTimeHour;
		public int JobTimeHour
		{
			get
			{
				if (this.onlineMode) { this.value_JobTimeHour = this.config.GetInt(key_JobTimeHour); }
				return this.value_JobTimeHour;
			}
			set
			{
				this.value_JobTimeHour = value;
				if (this.onlineMode) { this.config.Set(key_JobTimeHour, this.value_JobTimeHour); }
			}
		}
		private int value_JobTimeMinutes;
		public int JobTimeMinutes
		{
			get
			{
				if (this.onlineMode) { this.value_JobTimeMinutes = this.config.GetInt(key_JobTimeMinutes); }
				return this.value_JobTimeMinutes;
			}
			set
			{
				this.value_JobTimeMinutes = value;
				if (this.onlineMode) { this.config.Set(key_JobTimeMinutes, this.value_JobTimeMinutes); }
			}
		}
		private int value_JobEndTime;
		public int JobEndTime
		{
			get
			{
				if (this.onlineMode) { this.value_JobEndTime = this.config.GetInt(key_JobEndTime); }
				return this.value_JobEndTime;
			}
			set
			{
				this.value_JobEndTime = value;
				if (this.onlineMode) { this.config.Set(key_JobEndTime, this.value_JobEndTime); }
			}
		}
		private int value_JobTrackCount;
		public int JobTrackCount
		{
			get
			{
				if (this.onlineMode) { this.value_JobTrackCount = this.config.GetInt(key_JobTrackCount); }
				return this.value_JobTrackCount;
			}
			set
			{
				this.value_JobTrackCount = value;
				if (this.onlineMode) { this.config.Set(key_JobTrackCount, this.value_JobTrackCount); }
			}
		}

		/// <summary>
		/// Runs only from the offline constructor; there is no later reload, so an offline instance
		/// does not follow changes in the store.
		/// </summary>
		private void LoadFromConfig()
		{
			this.value_JobType = this.config.GetInt(key_JobType);
			this.value_JobData = this.config.GetInt(key_JobData);
			this.value_JobTimeHour = this.config.GetInt(key_JobTimeHour);
			this.value_JobTimeMinutes = this.config.GetInt(key_JobTimeMinutes);
			this.value_JobEndTime = this.config.GetInt(key_JobEndTime);
			this.value_JobTrackCount = this.config.GetInt(key_JobTrackCount);
		}
		/// <summary>
		/// Writes all six fields, including those never edited, so an offline instance overwrites
		/// store values changed since it loaded.
		/// </summary>
		public void SaveToConfig()
		{
			this.config.Set(key_JobType, this.value_JobType);
			this.config.Set(key_JobData, this.value_JobData);
			this.config.Set(key_JobTimeHour, this.value_JobTimeHour);
			this.config.Set(key_JobTimeMinutes, this.value_JobTimeMinutes);
			this.config.Set(key_JobEndTime, this.value_JobEndTime);
			this.config.Set(key_JobTrackCount, this.value_JobTrackCount);
		}

		/// <summary>
		/// Uses the setters: online it writes the defaults immediately, offline it changes only the
		/// fields until SaveToConfig.
		/// </summary>
		public void ResetToDefaults()
		{
			this.JobType = 4;
			this.JobData = 500;
			this.JobTimeHour = 12;
			this.JobTimeMinutes = 0;
			this.JobEndTime = 60;
			this.JobTrackCount = 250;
		}

		/// <summary>
		/// Sections are added upper-cased so IsKeyMine can compare against an upper-cased key.
		/// </summary>
		private HashSet<string> mySections = new HashSet<string>();
		private void AddMyKey(string key)
		{
			string section, subKey;
			// A key SplitKey rejects contributes no section.
			if (ConfigChangeEventArgs.SplitKey(key, out section, out subKey) == true)
			{
				mySections.Add(section.ToUpper());
			}
		}

		public bool IsKeyMine(string key)
		{
			// Null and empty keys are rejected before ToUpper, which would throw on null.
			if (String.IsNullOrEmpty(key) == true) return false;	//no key at all

			string key2=key.ToUpper();
			foreach (string mySection in mySections)
			{
				// The first section that prefixes the upper-cased key decides; the prefix test
				// does not require a separator after the section.
				if (key2.StartsWith(mySection)) return true;
			}
			return false;
		}
	}
}
