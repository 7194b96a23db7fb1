using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using Microsoft.Win32;

namespace BelsaTra.Utils
{
    /// <summary>
    /// General helpers.
    /// </summary>
    public static class GenUtils
    {
        /// <summary> The product generation; it names the config file and the app-data folder (Tormera_2017). </summary>
        public static string GetVelraTixGeneration()
        {
            return "2017";
        }

        /// <summary> Hex MD5 of the UTF-8 text. </summary>
        public static string CalculateMD5Hash(string input)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input ?? ""));
                StringBuilder hex = new StringBuilder();
                foreach (byte b in hash)
                    hex.Append(b.ToString("x2"));
                return hex.ToString();
            }
        }

        /// <summary> The first number in the object's text ("Service Pack 2" gives 2); 0 when there is none. </summary>
        public static double ObjectToDouble(object value)
        {
            Match m = Regex.Match(Convert.ToString(value, CultureInfo.InvariantCulture) ?? "", @"-?\d+(\.\d+)?");
            return m.Success ? double.Parse(m.Value, CultureInfo.InvariantCulture) : 0;
        }

        /// <summary> The object as a whole number (see ObjectToDouble); 0 when it holds none. </summary>
        public static int ObjectToInt(object value)
        {
            return (int)ObjectToDouble(value);
        }

        /// <summary> True when Internet Explorer is the user's default browser for http. </summary>
        public static bool IsDefaultBrowserIE()
        {
            string progId = ReadUserValue(@"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice", "ProgId") as string;
            return progId != null && progId.StartsWith("IE.", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary> True when the user's Internet settings route through a proxy. </summary>
        public static bool IsIEProxyEnabled()
        {
            object enabled = ReadUserValue(@"Software\Microsoft\Windows\CurrentVersion\Internet Settings", "ProxyEnable");
            return enabled is int && (int)enabled != 0;
        }

        static object ReadUserValue(string keyPath, string name)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyPath))
                    return key == null ? null : key.GetValue(name);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Scales the rectangle's size by the zoom factor; its position (screen coordinates) is scaled
        /// too only when zoomLocation is set.
        /// </summary>
        public static Rect ZoomRect(Rect rect, double zoom, bool zoomLocation)
        {
            if (rect.IsEmpty)
                return rect;
            Point location = zoomLocation ? new Point(rect.X * zoom, rect.Y * zoom) : rect.Location;
            return new Rect(location, new Size(rect.Width * zoom, rect.Height * zoom));
        }
    }
}
