/*
 * Describes one search plugin for binding: its name, a version parsed from an info string, its
 * display text or image, an audio flag, and its selection and result-visibility state. Normal
 * plugins are built with an info string that is parsed at once. Fake plugins skip parsing and
 * never fire the results-visibility callback, which otherwise runs on the UI dispatcher when
 * IsShowingResults changes.
 */
using System;
using ManagedInterfaces;

namespace SearchMusic
{
	public class SearchPluginInfo : BindableObject
	{
		private const string VERSION_START = "Version=";
		private string pluginInfoString;
		public bool IsAudio { get; private set; }
		public string Name { get; private set; }
		public string Version { get; private set; }
		public string DisplayText { get; private set; }
		public string ImagePath { get; private set; }
		public bool IsAddedToGUI { get; set; }
		public readonly bool isFakePlugin;
		public Action isShowingResultsChanged;

		public bool HasFunctionality_DownloadEx { get; private set;  }

		/// <summary>
		/// Example: name "Foo" with version "1.2" gives "Foo:1.2"; before a successful parse the
		/// version is empty, so this gives "Foo:".
		/// </summary>
		public string NameAndVersion { get { return Name + ":" + Version; } }
		private bool isSelectedForSearch;

		public bool IsSelectedForSearch
		{
			get { return isSelectedForSearch; }
			set
			{
				SetAndNotify(ref isSelectedForSearch, value, "IsSelectedForSearch");
			}
		}

		private bool isShowingResults = true;

		public bool IsShowingResults
		{
			get { return isShowingResults; }
			set
			{
				// The callback is queued with BeginInvoke only when SetAndNotify returns true, and
				// never for fake plugins.
				if (SetAndNotify(ref isShowingResults, value, "IsShowingResults"))
				{
                    if (!this.isFakePlugin // ignore fake plugins
                        && this.isShowingResultsChanged != null)
                    {
                        BelsaTra.Utils.UIDispatcher.BeginInvoke(this.isShowingResultsChanged);
                    }
				}
			}
		}

		private SearchPluginInfo(string name, string displayText, string imagePath, bool hasFunctionalityDownloadEx, bool isFakePlugin, bool hasVideo)
		{
			// name must not be null, because Trim is called on it.
			this.Name = name.Trim();
			this.pluginInfoString = string.Empty;
			this.Version = string.Empty;
			this.DisplayText = displayText;
			this.ImagePath = imagePath;
			this.isFakePlugin = isFakePlugin;
			this.IsAddedToGUI = false;
			this.HasFunctionality_DownloadEx = hasFunctionalityDownloadEx;
			this.IsAudio = !hasVideo;
		}

		public bool UpdatePluginInfoString(string newInfoString)
		{
			// Returns false and keeps the old version and info string when the new string is
			// unchanged, empty, lacks "Version=", or has no ";" after it.
			if (string.Equals(this.pluginInfoString, newInfoString)) return false;
			if (String.IsNullOrEmpty(newInfoString))
			{
				BelsaTra.Utils.Logger.Instance().WriteLog(BelsaTra.Utils.LogLevels.ERROR, "Plugin version not found - missing info string: " + this.Name);
				return false;
			}

			var iVersion = newInfoString.IndexOf(VERSION_START);
			if (iVersion < 0)
			{
				BelsaTra.Utils.Logger.Instance().WriteLog(BelsaTra.Utils.LogLevels.ERROR, "Plugin version not found in info string: " + newInfoString);
				return false;
			}
			iVersion += VERSION_START.Length;
			var iEnd = newInfoString.IndexOf(";", iVersion);
			if (iEnd < 0)
			{
				BelsaTra.Utils.Logger.Instance().WriteLog(BelsaTra.Utils.LogLevels.ERROR, "Plugin version not found in info string: " + newInfoString);
				return false;
			}
			// Example: "Name=X;Version= 1.2 ;Other=Y" is read from just after "Version=" up to the
			// next ";", giving "1.2".
			Version = newInfoString.Substring(iVersion, iEnd - iVersion).Trim();
			this.pluginInfoString = newInfoString;
			return true;
		}

		public static SearchPluginInfo BuildNormalPluginInfo(string name, string pluginInfoStr, string imagePath, bool hasFunctionalityDownloadEx, bool hasVideo)
		{
			// The name is shown as text only when there is no image.
			string displayText = String.IsNullOrEmpty(imagePath) ? name : "";
			var searchPluginInfo = new SearchPluginInfo(name, displayText, imagePath, hasFunctionalityDownloadEx, false, hasVideo);
			// The result is ignored, so a failed parse leaves Version empty.
			searchPluginInfo.UpdatePluginInfoString(pluginInfoStr);
			return searchPluginInfo;
		}

		public static SearchPluginInfo BuildFakePluginInfo(string name, string displayText)
		{
			return new SearchPluginInfo(name, displayText, string.Empty, false, true, false);
		}

	}
}
