// Stand-in support, not a product: the device's storage. Every file the device stand-ins keep
// (settings, preferences, install id, downloads) lives in one folder: CALDATO_DEVICE_DIR, by
// default ~/.caldato-device. Deleting it makes a new device.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Plugin.Settings
{
    /// <summary>
    /// String values kept in one JSON file of the device folder.
    /// </summary>
    public class DeviceStore
    {
        public static string Folder => Environment.GetEnvironmentVariable("CALDATO_DEVICE_DIR")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".caldato-device");

        private readonly string path;
        public readonly Dictionary<string, string> Values;

        public DeviceStore(string name)
        {
            path = Path.Combine(Folder, name);
            Values = File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path))
                : new Dictionary<string, string>();
        }

        public string Get(string key, string defaultValue) => Values.TryGetValue(key, out var value) ? value : defaultValue;

        public int Get(string key, int defaultValue) => Values.TryGetValue(key, out var value) ? int.Parse(value) : defaultValue;

        public void Save()
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(path, JsonConvert.SerializeObject(Values));
        }
    }
}
