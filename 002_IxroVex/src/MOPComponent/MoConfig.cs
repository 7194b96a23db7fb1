/*
 * Keeps view settings as string pairs in a JSON file, loaded once when constructed and written
 * back whole on every change. Public getters and setters turn each setting into a key: a fixed
 * name, plus the control's cfgId where there is one. Booleans are stored as "True" or "False", and
 * the duplicates action as its enum name. A missing or unreadable file leaves the dictionary
 * empty, so each getter returns its default until something is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BelsaTra.Utils;
using MOP;
using Newtonsoft.Json;

namespace MOPComponent
{
    /// <summary>
    /// The organizer's view settings (columns, sort order, duplicate handling), kept as key and
    /// value pairs in a file of their own.
    /// </summary>
    public class MoConfig : IMoConfig
    {
        private readonly string file;
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public MoConfig(string file)
        {
            this.file = file;
            try
            {
                // A file that deserializes to null keeps the empty dictionary. A read failure is
                // only logged, so construction never throws for a bad file.
                if (File.Exists(file))
                    values = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file)) ?? values;
            }
            catch (Exception ex)
            {
                Logger.Instance().WriteLog(LogLevels.ERROR, "MoConfig: cannot read " + file + ": " + ex.Message);
            }
        }

        private string get(string key, string defaultValue)
        {
            // Reads and writes lock the same dictionary, so a writer's save never runs while
            // another thread reads a half-updated map.
            lock (values)
            {
                string value;
                return values.TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        private void set(string key, string value)
        {
            lock (values)
            {
                values[key] = value;
                try
                {
                    // The whole map is serialized on each set, so setColumnTableCtrlSortInfo
                    // writes the file twice. A failed write is logged, and the value stays in
                    // memory for later reads.
                    File.WriteAllText(file, JsonConvert.SerializeObject(values));
                }
                catch (Exception ex)
                {
                    Logger.Instance().WriteLog(LogLevels.ERROR, "MoConfig: cannot write " + file + ": " + ex.Message);
                }
            }
        }

        public string getColumnTableCtrlColumnsConfig(string cfgId)
        {
            return get("columns." + cfgId, string.Empty);
        }

        public void setColumnTableCtrlColumnsConfig(string cfgId, string cfg)
        {
            set("columns." + cfgId, cfg);
        }

        public void getColumnTableCtrlSortInfo(string cfgId, out string columnName, out bool ascending)
        {
            columnName = get("sortColumn." + cfgId, string.Empty);
            // Any stored text other than "True" reads as descending. A missing key reads as
            // ascending.
            ascending = get("sortAscending." + cfgId, "True") == "True";
        }

        public void setColumnTableCtrlSortInfo(string cfgId, string columnName, bool ascending)
        {
            set("sortColumn." + cfgId, columnName);
            set("sortAscending." + cfgId, ascending.ToString());
        }

        public DuplicatesAction getDuplicatesFinishAction()
        {
            DuplicatesAction action;
            // An empty or unknown name fails to parse and gives DeleteInvisible.
            return Enum.TryParse(get("duplicatesFinishAction", string.Empty), out action) ? action : DuplicatesAction.DeleteInvisible;
        }

        public void setDuplicatesFinishAction(DuplicatesAction finishAction)
        {
            set("duplicatesFinishAction", finishAction.ToString());
        }

        public bool getDontShowWillDeleteLastDuplicateMsg()
        {
            // Only the exact text "True" counts, which is what bool.ToString writes in the setter
            // below.
            return get("dontShowWillDeleteLastDuplicateMsg", "False") == "True";
        }

        public void setDontShowWillDeleteLastDuplicateMsg(bool show)
        {
            set("dontShowWillDeleteLastDuplicateMsg", show.ToString());
        }
    }
}
