using System;

namespace BelsaTra.BaseServicesNet
{
    /// <summary>
    /// Takes configuration keys apart.
    /// </summary>
    public class ConfigChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Splits "SECTION.rest" at the first '.' into the section ("USER", "MACHINE") and the rest.
        /// Returns false when the key has no section.
        /// </summary>
        public static bool SplitKey(string key, out string section, out string entry)
        {
            int dot = key == null ? -1 : key.IndexOf('.');
            if (dot <= 0 || dot == key.Length - 1)
            {
                section = null;
                entry = key;
                return false;
            }
            section = key.Substring(0, dot);
            entry = key.Substring(dot + 1);
            return true;
        }
    }
}
