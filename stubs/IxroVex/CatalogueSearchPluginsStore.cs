// Stands in for the search plugins manager (an outside engine no package registry serves): one
// plugin, "Catalogue", searching the server's music catalogue through CatalogueBackgroundSearcher.
using System.Collections.Generic;

namespace SearchMusic
{
    /// <summary>
    /// Stand-in for the search plugins manager (an outside engine): one plugin, "Catalogue", which
    /// searches the server's music catalogue (CatalogueBackgroundSearcher). It is ready at once.
    /// </summary>
    public class CatalogueSearchPluginsStore : SearchPluginsStore
    {
        public const string PluginName = "Catalogue";
        private const string PluginInfo = "Name=" + PluginName + ";Version=1.0;";

        protected override bool IsPluginsManagerInitialized()
        {
            return true;
        }

        /// <summary>
        /// Adds the plugin the first time (selected for search); true only then.
        /// </summary>
        protected override bool AddOrUpdateSearchPlugins(ICollection<string> allSearchPluginNames)
        {
            allSearchPluginNames.Add(PluginName);
            SearchPluginInfo plugin = FindSearchPlugin(PluginName);
            if (plugin != null)
            {
                return UpdateSearchPlugin(plugin, PluginInfo);
            }
            plugin = SearchPluginInfo.BuildNormalPluginInfo(PluginName, PluginInfo, null, false, false);
            plugin.IsSelectedForSearch = true;
            AddNewSearchPlugin(plugin);
            return true;
        }
    }
}
