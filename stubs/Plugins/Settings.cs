// Stand-in for Plugin.Settings, which no registry serves here: the app's settings, kept in the
// device folder's settings.json, so that the next start sees what this one saved.
namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);
        int GetValueOrDefault(string key, int defaultValue);
        bool AddOrUpdateValue(string key, string value);
        bool AddOrUpdateValue(string key, int value);
    }
}

namespace Plugin.Settings
{
    using Plugin.Settings.Abstractions;

    public static class CrossSettings
    {
        public static ISettings Current => new FileSettings();

        private class FileSettings : ISettings
        {
            private readonly DeviceStore store = new DeviceStore("settings.json");

            public string GetValueOrDefault(string key, string defaultValue) => store.Get(key, defaultValue);

            public int GetValueOrDefault(string key, int defaultValue) => store.Get(key, defaultValue);

            public bool AddOrUpdateValue(string key, string value)
            {
                store.Values[key] = value;
                store.Save();
                return true;
            }

            public bool AddOrUpdateValue(string key, int value) => AddOrUpdateValue(key, value.ToString());
        }
    }
}
