// Stands in for the MetaWebEx updater: checks the capture backend installed in a folder, downloads an
// update from the configured update URL into a temp folder and installs it into the backend folder.
// The real updater picks a package for the country; this stand-in fetches the one file the URL names.
// It ships next to the program (assembly Stubs), apart from the backend it installs, so it runs while
// no backend is installed yet.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;

namespace MetaWebEx
{
    public class MetaWebExUpdater
    {
        private const string InterfaceFileName = "MetaWebExInterface.dll";

        private readonly string folder;
        private readonly string tempFolder;
        private readonly Version minInterfaceVersion;

        public MetaWebExUpdater(string folder, string countryCode, string tempFolder, string minInterfaceVersion)
        {
            this.folder = folder;
            this.tempFolder = tempFolder;
            Version.TryParse(minInterfaceVersion, out this.minInterfaceVersion);
        }

        /// <summary>
        /// True when the installed interface assembly exists and its file version is at least the
        /// minimum the program needs.
        /// </summary>
        public bool CheckInstalledUpdate()
        {
            string path = Path.Combine(folder, InterfaceFileName);
            if (!File.Exists(path))
                return false;
            Version installed;
            if (!Version.TryParse(FileVersionInfo.GetVersionInfo(path).FileVersion, out installed))
                return false;
            return minInterfaceVersion == null || installed >= minInterfaceVersion;
        }

        /// <summary>
        /// Downloads the file the URL names into the temp folder; a failed download leaves nothing
        /// there, so InstallUpdate keeps the installed backend.
        /// </summary>
        public void DownloadUpdate(string url, string proxy)
        {
            if (string.IsNullOrEmpty(url))
                return;
            Directory.CreateDirectory(tempFolder);
            string name = Path.GetFileName(new Uri(url).AbsolutePath);
            string target = Path.Combine(tempFolder, string.IsNullOrEmpty(name) ? InterfaceFileName : name);
            try
            {
                using (WebClient client = new WebClient())
                {
                    if (!string.IsNullOrEmpty(proxy))
                        client.Proxy = new WebProxy(proxy);
                    client.DownloadFile(url, target + ".part");
                }
                File.Delete(target);
                File.Move(target + ".part", target);
            }
            catch (WebException)
            {
                File.Delete(target + ".part");
            }
        }

        /// <summary> Moves every downloaded file from the temp folder into the backend folder. </summary>
        public void InstallUpdate()
        {
            if (!Directory.Exists(tempFolder))
                return;
            Directory.CreateDirectory(folder);
            foreach (string file in Directory.GetFiles(tempFolder))
            {
                if (file.EndsWith(".part"))
                    continue;
                string target = Path.Combine(folder, Path.GetFileName(file));
                File.Copy(file, target, true);
                File.Delete(file);
            }
        }
    }
}
