using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Media.Imaging;
using BelsaTra.Utils;

namespace IxroVex.Utils
{
    /// <summary>
    /// Loads an image from its cache file, downloading it there first when it is missing. Works on
    /// a pool thread and hands the frozen image (null on failure) to the callback on the UI thread.
    /// </summary>
    public static class CachedImageLoader
    {
        public static void TryLoad(string localPath, string uri, Action<BitmapImage> loaded)
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                BitmapImage image = null;
                try
                {
                    if (!File.Exists(localPath))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(localPath));
                        string partPath = localPath + ".part";
                        using (WebClient client = new WebClient())
                        {
                            client.DownloadFile(uri, partPath);
                        }
                        File.Move(partPath, localPath);
                    }

                    image = new BitmapImage();
                    image.BeginInit();
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.StreamSource = new MemoryStream(File.ReadAllBytes(localPath));
                    image.EndInit();
                    image.Freeze();
                }
                catch (Exception e)
                {
                    Logger.Instance().WriteLog(LogLevels.warning, "image " + uri + " not loaded: " + e.Message);
                    image = null;
                }

                BitmapImage result = image;
                UIDispatcher.BeginInvoke(() => loaded(result));
            });
        }
    }
}
