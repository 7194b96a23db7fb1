namespace BelsaTra.BaseServicesNet
{
    /// <summary>
    /// Typed access to the registered keys of the configuration store (keys like "USER.Section.Name").
    /// </summary>
    public interface IConfig
    {
        bool Is(string key);
        int GetInt(string key);
        string GetString(string key);
        double GetDouble(string key);

        void Set(string key, bool value);
        void Set(string key, int value);
        void Set(string key, string value);
        void Set(string key, double value);

        bool HasRegisteredKey(string key);

        /// <summary> The key of one item of a group: "group.terminator". </summary>
        string BuildKey(string baseKey, string terminator);

        /// <summary> Sets every registered key of the group (see BuildKey) to the value. </summary>
        void SetByGroup(string groupKey, object value);
    }
}
