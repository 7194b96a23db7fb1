/*
 * Exposes the Anywhere settings as typed properties over the shared Config store, with one key
 * constant, one cached field and one property per setting. An instance in online mode, such as the
 * static Instance, reads the store on every get and writes it on every set, refreshing the cached
 * field each time. An offline instance loads a snapshot in its constructor and changes only its
 * fields until SaveToConfig writes them all back. RegisterConfigValues registers each key with its
 * default and records its section. ResetToDefaults sets those same defaults through the
 * properties, so it follows the instance's mode.
 */
using BelsaTra.BaseServicesNet;
using System.Collections.Generic;

namespace ManagedConfig
{
    /// <summary> Provides access to Anywhere configuration. </summary>
    public class AnywhereConfig
    {
        #region keys
        /// <summary>
        /// The MACHINE or USER prefix is part of the key string handed to Config. AddMyKey keeps
        /// the section that ConfigChangeEventArgs.SplitKey returns for each key, for use by
        /// IsKeyMine.
        /// </summary>
        public const string key_FeatureEnabled = "MACHINE.Anywhere_Settings.FeatureEnabled";
        public const string key_DistributionServerURL = "MACHINE.Anywhere_Settings.DistributionServerURL";
        public const string key_LocalHTTPServerPort = "MACHINE.Anywhere_Settings.LocalHTTPServerPort";
        public const string key_LocalHTTPServerPort1 = "MACHINE.Anywhere_Settings.LocalHTTPServerPort1";
        public const string key_LocalHTTPServerPort2 = "MACHINE.Anywhere_Settings.LocalHTTPServerPort2";
        public const string key_ShareMyName = "USER.Anywhere_Settings.ShareMyName";
        public const string key_PreventSleep = "USER.Anywhere_Settings.PreventSleep";
        public const string key_AutoStart = "USER.Anywhere_Settings.AutoStart";
        public const string key_MyselfShareOptions = "USER.Anywhere_Settings.MyselfShareOptions";
        #endregion keys

        #region values
        /// <summary>
        /// Cached copies of the settings. In online mode they only mirror the last read or write;
        /// in offline mode they are the working values.
        /// </summary>
        private bool value_FeatureEnabled;
        private string value_DistributionServerURL;
        private string value_LocalHTTPServerPort;
        private string value_LocalHTTPServerPort1;
        private string value_LocalHTTPServerPort2;
        private string value_ShareMyName;
        private bool value_PreventSleep;
        private bool value_AutoStart;
        private eAnywhereShareOptions value_MyselfShareOptions;

        #endregion values

        #region Singleton, construction

        /// <summary> Singleton </summary>
        public static AnywhereConfig Instance { get; private set; }
        /// <summary>
        /// Upper-cased section names, added by AddMyKey during RegisterConfigValues.
        /// </summary>
        private HashSet<string> mySections = new HashSet<string>();
        private IConfig config;
        private bool onlineMode;

        /// <summary> Initializes a new instance of the AnywhereConfig class. </summary>
        public AnywhereConfig(bool onlineMode = false)
        {
            config = Config.Instance;
            this.onlineMode = onlineMode;
            if (!onlineMode)
            {
                LoadFromConfig();
            }
        }

        static AnywhereConfig()
        {
            // The shared instance is online, so it skips LoadFromConfig and its getters always
            // read the store.
            Instance = new AnywhereConfig(true);
        }

        #endregion Singleton, construction

        #region configuration

        /// <summary>
        /// Each Register call supplies the default that ResetToDefaults also sets, so a default
        /// changed here must also be changed there.
        /// </summary>
        public void RegisterConfigValues()
        {
            Config.Instance.Register(key_FeatureEnabled, true);
            AddMyKey(key_FeatureEnabled);

            Config.Instance.Register(key_DistributionServerURL, "https://share-server.example:443/ShareHub/DistributionServlet");
            AddMyKey(key_DistributionServerURL);

            // Ports are kept as strings and each defaults to "0"; this class neither parses them
            // nor checks their range.
            Config.Instance.Register(key_LocalHTTPServerPort, "0");
            AddMyKey(key_LocalHTTPServerPort);

            Config.Instance.Register(key_LocalHTTPServerPort1, "0");
            AddMyKey(key_LocalHTTPServerPort1);

            Config.Instance.Register(key_LocalHTTPServerPort2, "0");
            AddMyKey(key_LocalHTTPServerPort2);

            Config.Instance.Register(key_ShareMyName, "");
            AddMyKey(key_ShareMyName);

            Config.Instance.Register(key_PreventSleep, false);
            AddMyKey(key_PreventSleep);

            Config.Instance.Register(key_AutoStart, false);
            AddMyKey(key_AutoStart);


            // The enum is stored as its int value, which is 2 for aso_Enable.
            Config.Instance.Register(key_MyselfShareOptions, (int)eAnywhereShareOptions.aso_Enable);
            AddMyKey(key_MyselfShareOptions);

        }

        // ************ FeatureEnabled ************

        /// <summary> Toggles the Anywhere feature. </summary>
        public bool FeatureEnabled
        {
            get
            {
                // A read in online mode also overwrites the cached field, so a later SaveToConfig
                // on the same object writes back what was last read.
                if (onlineMode)
                {
                    value_FeatureEnabled = config.Is(key_FeatureEnabled);
                }
                return value_FeatureEnabled;
            }
            set
            {
                // The field is updated in both modes; only online mode writes through to the store
                // straight away.
                value_FeatureEnabled = value;
                if (onlineMode)
                {
                    config.Set(key_FeatureEnabled, value_FeatureEnabled);
                }
            }
        }

        // ************ DistributionServerURL ************

        /// <summary> The URL of the distribution server </summary>
        public string DistributionServerURL
        {
            get
            {
                if (onlineMode)
                {
                    value_DistributionServerURL = config.GetString(key_DistributionServerURL);
                }
                return value_DistributionServerURL;
            }
            set
            {
                value_DistributionServerURL = value;
                if (onlineMode)
                {
                    config.Set(key_DistributionServerURL, value_DistributionServerURL);
                }
            }
        }

        // ************ LocalHTTPServerPort ************
        public string LocalHTTPServerPort
        {
            get
            {
                if (onlineMode)
                {
                    // An online read returns whatever string the store holds; nothing here checks
                    // that it is a number.
                    value_LocalHTTPServerPort = config.GetString(key_LocalHTTPServerPort);
                }
                return value_LocalHTTPServerPort;
            }
            set
            {
                value_LocalHTTPServerPort = value;
                if (onlineMode)
                {
                    config.Set(key_LocalHTTPServerPort, value_LocalHTTPServerPort);
                }
            }
        }

        // ************ LocalHTTPServerPort1 ************
        public string LocalHTTPServerPort1
        {
            get
            {
                if (onlineMode)
                {
                    value_LocalHTTPServerPort1 = config.GetString(key_LocalHTTPServerPort1);
                }
                return value_LocalHTTPServerPort1;
            }
            set
            {
                value_LocalHTTPServerPort1 = value;
                if (onlineMode)
                {
                    config.Set(key_LocalHTTPServerPort1, value_LocalHTTPServerPort1);
                }
            }
        }

        // ************ LocalHTTPServerPort2 ************
        public string LocalHTTPServerPort2
        {
            get
            {
                if (onlineMode)
                {
                    value_LocalHTTPServerPort2 = config.GetString(key_LocalHTTPServerPort2);
                }
                return value_LocalHTTPServerPort2;
            }
            set
            {
                value_LocalHTTPServerPort2 = value;
                if (onlineMode)
                {
                    config.Set(key_LocalHTTPServerPort2, value_LocalHTTPServerPort2);
                }
            }
        }

        // ************ ShareMyName ************
        public string ShareMyName
        {
            get
            {
                if (onlineMode)
                {
                    value_ShareMyName = config.GetString(key_ShareMyName);
                }
                return value_ShareMyName;

            }
            set
            {
                value_ShareMyName = value;
                if (onlineMode)
                {
                    config.Set(key_ShareMyName, value_ShareMyName);
                }
            }
        }

        // ************ PreventSleep ************
        public bool PreventSleep
        {
            get
            {
                if (onlineMode)
                {
                    value_PreventSleep = config.Is(key_PreventSleep);
                }
                return value_PreventSleep;
            }
            set
            {
                value_PreventSleep = value;
                if (onlineMode)
                {
                    config.Set(key_PreventSleep, value_PreventSleep);
                }
            }
        }

        // ************ Start on system startup ************
        public bool AutoStart
        {
            get
            {
                if (onlineMode)
                {
                    // This class only stores and returns AutoStart and PreventSleep; nothing in it
                    // acts on them.
                    value_AutoStart = config.Is(key_AutoStart);
                }
                return value_AutoStart;
            }
            set
            {
                value_AutoStart = value;
                if (onlineMode)
                {
                    config.Set(key_AutoStart, value_AutoStart);
                }
            }
        }

        // ************ MyselfShareOptions ************
        public eAnywhereShareOptions MyselfShareOptions
        {
            get
            {
                if (onlineMode)
                {
                    // The stored int is cast directly, so any number is accepted. For example, 5
                    // comes back as (eAnywhereShareOptions)5, a value with no named member.
                    value_MyselfShareOptions = (eAnywhereShareOptions)config.GetInt(key_MyselfShareOptions);
                }
                return value_MyselfShareOptions;

            }
            set
            {
                value_MyselfShareOptions = value;
                if (onlineMode)
                {
                    config.Set(key_MyselfShareOptions, (int)value_MyselfShareOptions);
                }
            }
        }
        #endregion configuration

        #region private
        /// <summary>
        /// Initialises the config-managed values with the value from the config
        /// </summary>
        private void LoadFromConfig()
        {
            // Runs only from the constructor of an offline instance. It reads every key once, so
            // the object holds a snapshot that later changes to the store do not update.
            value_FeatureEnabled = config.Is(key_FeatureEnabled);
            value_DistributionServerURL = config.GetString(key_DistributionServerURL);
            value_LocalHTTPServerPort = config.GetString(key_LocalHTTPServerPort);
            value_LocalHTTPServerPort1 = config.GetString(key_LocalHTTPServerPort1);
            value_LocalHTTPServerPort2 = config.GetString(key_LocalHTTPServerPort2);
            value_ShareMyName = config.GetString(key_ShareMyName);
            value_PreventSleep = config.Is(key_PreventSleep);
            value_AutoStart = config.Is(key_AutoStart);
            // Cast the same way as in the MyselfShareOptions getter, so any stored int is
            // accepted.
            value_MyselfShareOptions = (eAnywhereShareOptions)config.GetInt(key_MyselfShareOptions);
        }

        /// <summary>
        /// save the values from this object to the config
        /// </summary>
        public void SaveToConfig()
        {
            // Writes all nine values whether or not they changed. On an online instance, this
            // repeats values the setters already wrote or the getters last read.
            config.Set(key_FeatureEnabled, value_FeatureEnabled);
            config.Set(key_DistributionServerURL, value_DistributionServerURL);
            config.Set(key_LocalHTTPServerPort, value_LocalHTTPServerPort);
            config.Set(key_LocalHTTPServerPort1, value_LocalHTTPServerPort1);
            config.Set(key_LocalHTTPServerPort2, value_LocalHTTPServerPort2);
            config.Set(key_ShareMyName, value_ShareMyName);
            config.Set(key_PreventSleep, value_PreventSleep);
            config.Set(key_AutoStart, value_AutoStart);
            config.Set(key_MyselfShareOptions, (int)value_MyselfShareOptions);
        }

        /// <summary>
        /// Goes through the setters, so an offline instance gets the defaults only in its fields
        /// until SaveToConfig is called.
        /// </summary>
        public void ResetToDefaults()
        {
            FeatureEnabled = true;
            DistributionServerURL = "https://share-server.example:443/ShareHub/DistributionServlet";
            LocalHTTPServerPort = "0";
            LocalHTTPServerPort1 = "0";
            LocalHTTPServerPort2 = "0";
            ShareMyName = "";
            PreventSleep = false;
            AutoStart = false;
            MyselfShareOptions = eAnywhereShareOptions.aso_Enable;
        }


        /// <summary>
        /// If ConfigChangeEventArgs.SplitKey cannot split the key, nothing is recorded and
        /// IsKeyMine will not claim that key.
        /// </summary>
        private void AddMyKey(string key)
        {
            string section, entry;
            if (ConfigChangeEventArgs.SplitKey(key, out section, out entry))
            {
                mySections.Add(section.ToUpper());
            }
        }

        /// <summary>
        /// Matches by upper-cased prefix against the recorded sections. Null or empty keys return
        /// false, as does every key checked before RegisterConfigValues has run.
        /// </summary>
        public bool IsKeyMine(string key)
        {

            if (string.IsNullOrEmpty(key))
            {
                return false;
            }

            string _key = key.ToUpper();
            foreach (string k in mySections)
            {
                if (_key.StartsWith(k))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion private

        #region helper methods
        /// <summary>
        /// aso_NotSet is 0, aso_Optimize is 1 and aso_Enable is 2; these are the numbers stored
        /// under key_MyselfShareOptions.
        /// </summary>
        public enum eAnywhereShareOptions { aso_NotSet = 0, aso_Optimize, aso_Enable };
        #endregion helper methods
    }
}
