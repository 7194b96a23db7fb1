using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;

using IxroVex.TormeraServerAPI;
using IxroVex.TormeraSessions;

using BelsaTra.BaseServices.DebugUtils;
using BelsaTra.Utils;

namespace SearchMusic
{
    /// <summary>
    ///     Some helper code, stored here, for easy unit test coverage
    /// </summary>
    public abstract class SearchPluginsStore
    {
        /// <summary>
        /// A 1 s polling timer runs until the plugins manager is ready. It is then replaced by a 10
        /// s refresh timer.
        /// </summary>
        private DispatcherTimer pluginsTimer = null;
        private Action onSearchPluginsInitialized = null;
        private Action onSearchPluginsChanged = null;


        protected abstract bool IsPluginsManagerInitialized();
        protected abstract bool AddOrUpdateSearchPlugins(ICollection<string> allSearchPluginNames);


        /// <summary>
        /// If the manager is already initialized, the callbacks are scheduled at once, because the
        /// init timer tick that would normally run them may have already passed.
        /// </summary>
        public void setPluginActions(Action onInitialized, Action onChanged)
        {
            this.onSearchPluginsInitialized = onInitialized;
            this.onSearchPluginsChanged = onChanged;
            if (IsPluginsManagerInitialized())
                //IsPluginsManagerInitialized in unit tests it's the default interface implementation of zero instance
                //so no need to connect dispatcher
            {
                UIDispatcher.BeginInvoke(new Action(performActionsOnPluginsInitialized));
            }
        }

        public void resetPluginActions()
        {
            onSearchPluginsInitialized = null;
            onSearchPluginsChanged = null;
        }


        /// <summary>
        /// This property is used only in SearchMusicDataModelBase.FindDisplayName() to return a valid plugin info for plugins already removed from the server list;
        /// This cannot be solved with another source of this lookup weith the current design without massive changes to the plugins store data structures
        /// </summary>
        public ICollection<SearchPluginInfo> AllSearchPlugins
        {
            get { return pluginsByNameVersion.Values; }
        }


        public ICollection<string> GetPluginToFilter(EAudioVideo convertedMediaTypeFromSelectedToReal)
        {
            // With ALL selected, every selected and showing plugin is used. With VIDEO, only
            // non-audio plugins are used. With AUDIO, the list is empty.
            return pluginsByNameVersion.Values.Where(p =>
                !p.isFakePlugin && p.IsSelectedForSearch && p.IsShowingResults &&
                (convertedMediaTypeFromSelectedToReal == EAudioVideo.ALL ||
                ((!p.IsAudio && convertedMediaTypeFromSelectedToReal == EAudioVideo.VIDEO))))
                .Select(p => p.NameAndVersion).ToList();
        }

        public ICollection<string> PluginsToFilter_
        {
            get
            {
                return pluginsByNameVersion.Values.Where(p => !p.isFakePlugin && p.IsSelectedForSearch && p.IsShowingResults)
                    .Select(p => p.NameAndVersion).ToList();
            }
        }
        public ICollection<string> PluginsToSearch
        {
            get
            {
                return pluginsByNameVersion.Values.Where(p => !p.isFakePlugin && p.IsSelectedForSearch)
                    .Select(p => p.NameAndVersion).ToList();
            }
        }


        /// <summary>
        /// Both maps hold the same SearchPluginInfo objects. They must be updated together, or
        /// lookups and removals go out of sync.
        /// </summary>
        private readonly IDictionary<string, SearchPluginInfo> pluginsByNameOnly = new Dictionary<string, SearchPluginInfo>();
        private readonly IDictionary<string, SearchPluginInfo> pluginsByNameVersion = new Dictionary<string, SearchPluginInfo>();

        /// <summary>
        /// Subscribes to a singleton session event. CleanUpPluginsStore must be called to
        /// unsubscribe, or the singleton keeps this store reachable.
        /// </summary>
        protected SearchPluginsStore()
        {
            TormeraSession.Instance.TormeraSessionChanged += OnTormeraSessionChanged;
            this.pluginsTimer = new DispatcherTimer();
            this.pluginsTimer.Interval = new TimeSpan(0, 0, 1);
            this.pluginsTimer.Tick += onPluginsInitializationTimer;
            this.pluginsTimer.Start();
        }

        public void CleanUpPluginsStore()
        {
            TormeraSession.Instance.TormeraSessionChanged -= OnTormeraSessionChanged;
            if (pluginsTimer != null)
            {
                this.pluginsTimer.Stop();
                this.pluginsTimer = null;
            }
            pluginsByNameOnly.Clear();
            pluginsByNameVersion.Clear();
        }

        private void OnTormeraSessionChanged(bool accountChanged)
        {
            if (IsPluginsManagerInitialized())
            {
                SessionAPI.setTrackSearchCapabilities(doSearch: true, plugins: PluginsToSearch.ToList());
            }
        }


        /// <summary>
        ///     @return null if plugin is not found, otherwise SearchPluginInfo
        ///     Note for tests: the tests have to use SearchPluginInfo. They can't create their own kind of plugin object
        ///     because the code calls this function to retrieve data, so both must use SearchPluginInfo
        /// </summary>
        public SearchPluginInfo FindSearchPlugin(string pluginName)
        {
            if (string.IsNullOrEmpty(pluginName))
                return null;

            SearchPluginInfo result;
            // The exact name-and-version key is tried first, then the bare name, so either form of
            // the plugin name resolves.
            if (pluginsByNameVersion.TryGetValue(pluginName, out result)) return result;
            if (pluginsByNameOnly.TryGetValue(pluginName, out result)) return result;
            return null;
        }


        protected void AddNewSearchPlugin(SearchPluginInfo newPluginData)
        {
            if (newPluginData != null)
            {
                // two references the same object to allow lookup without parsing both nameandversion and name from plugin name
                this.pluginsByNameOnly[newPluginData.Name] = newPluginData;
                this.pluginsByNameVersion[newPluginData.NameAndVersion] = newPluginData;
            }
        }

        /// <summary>
        ///     Returns true, if there was an update to the plugin name, so need to repopulate filter
        /// </summary>
        protected bool UpdateSearchPlugin(SearchPluginInfo pluginData, string pluginInfoString)
        {
            if (pluginData != null && !string.IsNullOrEmpty(pluginInfoString))
            {
                string oldNameAndVersionKey = pluginData.NameAndVersion;

                if (pluginData.UpdatePluginInfoString(pluginInfoString))
                {
                    // The old key must be removed before re-adding, because the update may have
                    // changed NameAndVersion. Otherwise a stale entry remains under the old key.
                    this.pluginsByNameVersion.Remove(oldNameAndVersionKey);

                    // two references the same object to allow lookup without parsing both nameandversion and name from plugin name
                    this.pluginsByNameOnly[pluginData.Name] = pluginData;
                    this.pluginsByNameVersion[pluginData.NameAndVersion] = pluginData;
                    return true;
                }
            }

            return false;
        }


        private void onPluginsInitializationTimer(object sender, EventArgs e)
        {
            if (IsPluginsManagerInitialized())
            {
                using (new ScopedTraceNET("SearchPluginsStore.onPluginsInitializationTimer"))
                {
                    Logger.Instance().WriteLog(LogLevels.logINFORMATION, "(SearchPluginsStore) - Plugins Manager has been initialized");
                    // The init timer is stopped before it is replaced, so the 1 s handler cannot
                    // fire again.
                    this.pluginsTimer.Stop();
                    CheckForUpdatedSearchPlugins();

                    if (onSearchPluginsChanged != null)
                    {
                        UIDispatcher.BeginInvoke(onSearchPluginsChanged);
                    }

                    // switch to slower but regular timer for showing plugin changes
                    this.pluginsTimer = new DispatcherTimer();
                    this.pluginsTimer.Interval = new TimeSpan(0, 0, 10);
                    this.pluginsTimer.Tick += onPluginsRefreshTimer;
                    this.pluginsTimer.Start();

                    UIDispatcher.BeginInvoke(new Action(performActionsOnPluginsInitialized));
                }
            }
        }

        /// <summary>
        /// The init callback runs only once, then it is cleared. The server is told the current
        /// plugin list every time this method runs.
        /// </summary>
        private void performActionsOnPluginsInitialized()
        {
            if (onSearchPluginsInitialized != null)
            {
                onSearchPluginsInitialized();
                onSearchPluginsInitialized = null;
            }

            SessionAPI.setTrackSearchCapabilities(doSearch: true, plugins: PluginsToSearch.ToList());
        }

        private void onPluginsRefreshTimer(object sender, EventArgs e)
        {
            if (CheckForUpdatedSearchPlugins())
            {
                Logger.Instance().WriteLog(LogLevels.logINFORMATION, "(SearchPluginsStore) - Search Plugins have been added or removed");
                if (onSearchPluginsChanged != null)
                {
                    UIDispatcher.BeginInvoke(onSearchPluginsChanged);
                }
                SessionAPI.setTrackSearchCapabilities(doSearch: true, plugins: PluginsToSearch.ToList());
            }
        }

        /// <summary>
        /// The subclass fills the set with the names reported by the server. Any stored plugin
        /// whose name is not in that set is dropped.
        /// </summary>
        private bool CheckForUpdatedSearchPlugins()
        {
            var nameAndVersionsFromServer = new HashSet<string>();
            bool updated = AddOrUpdateSearchPlugins(nameAndVersionsFromServer);

            // remove plugins that have been deactivated by server 
            // (can't compare by count, because duplicated names are allowed, but only uniquely named versions - in that case a nameandversion pair, not just name is present)
            foreach (string name in new List<string>(pluginsByNameOnly.Keys))
            {
                if (!nameAndVersionsFromServer.Contains(name))
                {
                    // Name comes from server here, the plugin does not exist at all -> simply remove every version stored under that name
                    pluginsByNameOnly.Remove(name);
                    foreach (string key in pluginsByNameVersion.Where(p => p.Value.Name == name).Select(p => p.Key).ToList())
                        pluginsByNameVersion.Remove(key);
                    updated = true;
                }
            }

            return updated;
        }
    }
}
