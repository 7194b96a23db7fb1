using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace BelsaTra.BaseServicesNet
{
    /// <summary>
    /// The configuration store: typed values under keys like "USER.Section.Name". A key is registered with
    /// its default, whose type fixes the type of the key. Every change is written at once to an XML file in
    /// the user's application-data folder (company\fileName.xml), which the next start reads back.
    /// </summary>
    public class Config : IConfig
    {
        public static Config Instance { get; } = new Config();

        readonly object sync = new object();
        readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        // values read from the file, kept as text until their key is registered
        readonly Dictionary<string, string> stored = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        string filePath;

        internal Config()
        {
        }

        /// <summary>
        /// Fixes the file (application data\company\fileName.xml) and reads the values kept there.
        /// Without explicitFileName the file is named after the running program.
        /// </summary>
        public void Init(string company, string fileName, bool explicitFileName)
        {
            if (!explicitFileName)
                fileName = Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName);
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), company);
            lock (sync)
            {
                filePath = Path.Combine(folder, fileName + ".xml");
                stored.Clear();
                if (File.Exists(filePath))
                {
                    foreach (XElement e in XDocument.Load(filePath).Root.Elements("entry"))
                        stored[(string)e.Attribute("key")] = e.Value;
                }
                foreach (string key in values.Keys.ToList())
                    values[key] = FromStored(key, values[key]);
            }
        }

        /// <summary>
        /// Registers the key with its default; the default's type (bool, int, string, double) is the key's type.
        /// A value kept in the file wins over the default. Registering a key again changes nothing.
        /// </summary>
        public void Register(string key, bool defaultValue) { RegisterValue(key, defaultValue); }
        public void Register(string key, int defaultValue) { RegisterValue(key, defaultValue); }
        public void Register(string key, string defaultValue) { RegisterValue(key, defaultValue ?? ""); }
        public void Register(string key, double defaultValue) { RegisterValue(key, defaultValue); }

        void RegisterValue(string key, object defaultValue)
        {
            lock (sync)
            {
                if (!values.ContainsKey(key))
                    values[key] = FromStored(key, defaultValue);
            }
        }

        object FromStored(string key, object defaultValue)
        {
            string text;
            if (!stored.TryGetValue(key, out text))
                return defaultValue;
            try
            {
                return Convert.ChangeType(text, defaultValue.GetType(), CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        public bool HasRegisteredKey(string key)
        {
            lock (sync)
                return values.ContainsKey(key);
        }

        public bool Is(string key) { return Convert.ToBoolean(Get(key), CultureInfo.InvariantCulture); }
        public int GetInt(string key) { return Convert.ToInt32(Get(key), CultureInfo.InvariantCulture); }
        public string GetString(string key) { return Convert.ToString(Get(key), CultureInfo.InvariantCulture); }
        public double GetDouble(string key) { return Convert.ToDouble(Get(key), CultureInfo.InvariantCulture); }

        object Get(string key)
        {
            lock (sync)
            {
                object value;
                if (!values.TryGetValue(key, out value))
                    throw new KeyNotFoundException("Config key not registered: " + key);
                return value;
            }
        }

        public void Set(string key, bool value) { SetValue(key, value); }
        public void Set(string key, int value) { SetValue(key, value); }
        public void Set(string key, string value) { SetValue(key, value ?? ""); }
        public void Set(string key, double value) { SetValue(key, value); }

        /// <summary>
        /// Stores the value converted to the key's registered type; a real change is saved.
        /// </summary>
        void SetValue(string key, object value)
        {
            lock (sync)
            {
                object old;
                if (!values.TryGetValue(key, out old))
                    throw new KeyNotFoundException("Config key not registered: " + key);
                object converted = Convert.ChangeType(value, old.GetType(), CultureInfo.InvariantCulture);
                if (converted.Equals(old))
                    return;
                values[key] = converted;
                Save();
            }
        }

        public string BuildKey(string baseKey, string terminator)
        {
            return baseKey + "." + terminator;
        }

        public void SetByGroup(string groupKey, object value)
        {
            List<string> keys;
            lock (sync)
                keys = values.Keys.Where(k => k.StartsWith(groupKey + ".", StringComparison.OrdinalIgnoreCase)).ToList();
            foreach (string key in keys)
                SetValue(key, value);
        }

        /// <summary> The registered keys matching the regular expression, in key order. </summary>
        public List<string> Keys(string keyRegex)
        {
            Regex regex = new Regex(keyRegex, RegexOptions.IgnoreCase);
            lock (sync)
                return values.Keys.Where(k => regex.IsMatch(k)).OrderBy(k => k, StringComparer.OrdinalIgnoreCase).ToList();
        }

        /// <summary> One "key = value" line per registered key matching the regular expression. </summary>
        public string ToString(string keyRegex)
        {
            StringBuilder text = new StringBuilder();
            foreach (string key in Keys(keyRegex))
                text.AppendLine(key + " = " + GetString(key));
            return text.ToString();
        }

        /// <summary> Writes every value (also those read but not registered in this run) to the file. </summary>
        void Save()
        {
            if (filePath == null)
                return;
            foreach (var pair in values)
                stored[pair.Key] = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
            XElement root = new XElement("config",
                stored.OrderBy(p => p.Key, StringComparer.OrdinalIgnoreCase)
                      .Select(p => new XElement("entry", new XAttribute("key", p.Key), p.Value)));
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            root.Save(filePath);
        }
    }
}
