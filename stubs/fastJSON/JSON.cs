// Stands in for fastJSON (the old 1.x `JSON.Instance` API), which no package registry serves.
// The work is handed on to Newtonsoft.Json. A JSON object may carry "$type" with the full .NET type
// name (optionally ", AssemblyName"); the type is looked up by full name in the loaded assemblies.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace fastJSON
{
    /// <summary>
    /// JSON text to objects and back; public fields and properties are read and written.
    /// </summary>
    public class JSON
    {
        public static readonly JSON Instance = new JSON();

        /// <summary>Write members whose value is null (used by ToJSON(obj, useExtensions)).</summary>
        public bool SerializeNullValues = true;
        /// <summary>Passed on by callers; Guids are written in their standard text form.</summary>
        public bool UseFastGuid = true;
        /// <summary>Passed on by callers; no DataSet is ever written.</summary>
        public bool UseOptimizedDatasetSchema = true;

        private static readonly ISerializationBinder binder = new LoadedTypesBinder();

        /// <summary>
        /// An object of the type its "$type" tag names; throws when the root object has no tag.
        /// </summary>
        public object ToObject(string json)
        {
            object result = JsonConvert.DeserializeObject(json, typeof(object), ReadSettings());
            if (result is JToken)
                throw new JsonSerializationException("fastJSON: no \"$type\" tag gives the type of the JSON value");
            return result;
        }

        /// <summary>
        /// Members missing from the JSON (or null there) keep their initial values; unknown keys
        /// are ignored; nested objects with a "$type" tag become the tagged type.
        /// </summary>
        public T ToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, ReadSettings());
        }

        /// <summary>
        /// Untyped parse: objects become Dictionary&lt;string, object&gt;, arrays ArrayList, other
        /// values string, long, double, bool or null. Empty text gives null.
        /// </summary>
        public object Parse(string json)
        {
            using (var reader = new JsonTextReader(new StringReader(json ?? "")) { DateParseHandling = DateParseHandling.None })
            {
                return reader.Read() ? Plain(JToken.ReadFrom(reader)) : null;
            }
        }

        public string ToJSON(object obj, bool useExtensions)
        {
            return ToJSON(obj, useExtensions, UseFastGuid, UseOptimizedDatasetSchema, SerializeNullValues);
        }

        /// <summary>
        /// useExtensions writes a "$type" tag (full type name) on every object.
        /// </summary>
        public string ToJSON(object obj, bool useExtensions, bool useFastGuid, bool useOptimizedDatasetSchema, bool serializeNullValues)
        {
            var settings = new JsonSerializerSettings
            {
                TypeNameHandling = useExtensions ? TypeNameHandling.Objects : TypeNameHandling.None,
                SerializationBinder = binder,
                NullValueHandling = serializeNullValues ? NullValueHandling.Include : NullValueHandling.Ignore
            };
            settings.Converters.Add(new StringEnumConverter());
            return JsonConvert.SerializeObject(obj, settings);
        }

        private static JsonSerializerSettings ReadSettings()
        {
            var settings = new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.Auto,
                MetadataPropertyHandling = MetadataPropertyHandling.ReadAhead,
                SerializationBinder = binder,
                DateParseHandling = DateParseHandling.None,
                NullValueHandling = NullValueHandling.Ignore
            };
            settings.Converters.Add(new StringEnumConverter());
            return settings;
        }

        private static object Plain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    return ((JObject)token).Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
                case JTokenType.Array:
                    return new ArrayList(token.Select(Plain).ToList());
                default:
                    return ((JValue)token).Value;
            }
        }

        /// <summary>
        /// Type tags are full type names; the assembly part, if any, is not needed to find them.
        /// </summary>
        private class LoadedTypesBinder : ISerializationBinder
        {
            public Type BindToType(string assemblyName, string typeName)
            {
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type type = assembly.GetType(typeName, false);
                    if (type != null)
                        return type;
                }
                throw new JsonSerializationException("fastJSON: type not found: " + typeName);
            }

            public void BindToName(Type serializedType, out string assemblyName, out string typeName)
            {
                assemblyName = null;
                typeName = serializedType.FullName;
            }
        }
    }
}
