using Newtonsoft.Json;

namespace jData.util
{
    /// <summary>
    /// JSON text helpers.
    /// </summary>
    public static class JsonSerializerUtil
    {
        /// <summary>
        /// Escapes a string for use inside JSON quotes, e.g. a"b gives a\"b. Null stays null.
        /// </summary>
        public static string EscapeString(string value)
        {
            if (value == null)
            {
                return null;
            }
            string quoted = JsonConvert.ToString(value);
            return quoted.Substring(1, quoted.Length - 2);
        }
    }
}
