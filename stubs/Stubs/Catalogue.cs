// Stand-in data source for the stub libraries in this folder: reads catalogue.json, copied beside
// this assembly, once, on first use. No network.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Stubs
{
    public static class Catalogue
    {
        static readonly Lazy<JObject> data = new Lazy<JObject>(() => JObject.Parse(File.ReadAllText(
            Path.Combine(Path.GetDirectoryName(typeof(Catalogue).Assembly.Location), "catalogue.json"))));

        /// <summary>The first record of the named list whose key equals value, or null.</summary>
        public static JToken Find(string list, string key, object value)
        {
            return ((JArray)data.Value[list]).FirstOrDefault(r => r[key] != null && r[key].ToString() == value?.ToString());
        }

        public static JToken Get(string key)
        {
            return data.Value[key];
        }
    }
}
