using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DalviTraTools
{
    /// <summary>
    /// 本地配置: each key's value is kept as JSON in one file beside the program.
    /// </summary>
    public static class ConfigParam
    {
        private static readonly object fileLock = new object();
        private static readonly string path = Path.Combine(AppContext.BaseDirectory, "DalviTraConfig.json");

        /// <summary>
        /// The saved value of key, or the default of T when nothing is saved under it.
        /// </summary>
        public static T Get<T>(string key)
        {
            lock (fileLock)
            {
                JToken value = Read()[key];
                return value == null ? default(T) : value.ToObject<T>();
            }
        }

        public static void Set<T>(string key, T value)
        {
            lock (fileLock)
            {
                JObject all = Read();
                all[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
                File.WriteAllText(path, all.ToString(Formatting.Indented));
            }
        }

        private static JObject Read()
        {
            return File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
        }
    }
}
