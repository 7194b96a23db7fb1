/*
 * Reads and writes per-terminator UnBold flags in the shared Config store, and records which
 * config sections belong to it. The static Instance runs in online mode, where GetUnBold and
 * SetUnBold register a missing key with a default of false before using it. In offline mode, reads
 * return false and writes are dropped.
 */
using System.Collections.Generic;
using BelsaTra.BaseServicesNet;

namespace ManagedConfig
{
    /// <summary>   Provides access to Action IDs configuration. </summary>
    public class ActionIDsConfig
    {
        #region Singleton, Construction

        /// <summary>   Singleton. </summary>
        public static ActionIDsConfig Instance { get; private set; }
        /// <summary>
        /// Upper-cased section names, filled by AddMyKey and matched by IsKeyMine.
        /// </summary>
        private HashSet<string> mySections = new HashSet<string>();

        /// <summary>   Initializes a new instance of the ActionIDsConfig class. </summary>
        public ActionIDsConfig(bool onlineMode = false)
        {
            config = Config.Instance;
            this.onlineMode = onlineMode;
            if (!onlineMode)
            {
                LoadFromConfig();
            }
        }

        static ActionIDsConfig()
        {
            Instance = new ActionIDsConfig(true);
        }

        #endregion Singleton, Construction

        #region Configuration

        /// <summary>
        /// Only records the section for IsKeyMine; GetUnBold and SetUnBold register the keys
        /// themselves when first used.
        /// </summary>
        public void RegisterConfigValues()
        {
            AddMyKey("USER.ActionIDs.UnBold");
        }

        public bool GetUnBold(string keyTerminator)
        {
            if (onlineMode)
            {
                // Each keyTerminator gives its own key, built by config.BuildKey from the shared
                // base name.
                string key = config.BuildKey("USER.ActionIDs.UnBold", keyTerminator);
                if (!config.HasRegisteredKey(key))
                {
                    Config.Instance.Register(key, false);
                }
                return config.Is(key);
            }
            return false;
        }

        public void SetUnBold(string keyTerminator, bool newValue)
        {
            if (onlineMode)
            {
                string key = config.BuildKey("USER.ActionIDs.UnBold", keyTerminator);
                if (!config.HasRegisteredKey(key))
                {
                    Config.Instance.Register(key, false);
                }
                config.Set(key, newValue);
            }
        }

        /// <summary>
        /// Initialises the config-managed values with the value from the config
        /// </summary>
        private void LoadFromConfig()
        {
        }

        /// <summary>
        /// save the values from this object to the config
        /// </summary>
        public void SaveToConfig()
        {
        }

        public void ResetToDefaults()
        {
            if (onlineMode)
            {
                // Passes the base name, not a built key, to SetByGroup with false. In offline mode
                // this does nothing.
                config.SetByGroup("USER.ActionIDs.UnBold", false);
            }
        }

        private void AddMyKey(string key)
        {
            string section, entry;
            if (ConfigChangeEventArgs.SplitKey(key, out section, out entry))
            {
                mySections.Add(section.ToUpper());
            }
        }

        /// <summary>
        /// A case-insensitive prefix test: the key is upper-cased and compared with each stored
        /// section. A null or empty key returns false, as does any key checked before
        /// RegisterConfigValues has run.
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

        #endregion Configuration

        #region Private
        private IConfig config;
        private bool onlineMode;
        #endregion Private
    }
}
