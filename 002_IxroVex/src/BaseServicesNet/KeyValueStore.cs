using System;
using BelsaTra.Utils;
using Microsoft.Win32;

namespace BaseServicesNet
{
    /// <summary>
    /// Values the program shares with its other processes, kept in the user's registry
    /// (Software\BelsaTra\Tormera_&lt;generation&gt;).
    /// </summary>
    public class KeyValueStore
    {
        public static KeyValueStore Instance { get; } = new KeyValueStore();

        public void SetValue(string key, string value)
        {
            try
            {
                using (RegistryKey store = Registry.CurrentUser.CreateSubKey(@"Software\BelsaTra\Tormera_" + GenUtils.GetVelraTixGeneration()))
                    store.SetValue(key, value ?? "");
            }
            catch (Exception ex)
            {
                Logger.Instance().WriteLog(LogLevels.ERROR, "KeyValueStore " + key + ": " + ex.Message);
            }
        }
    }
}
