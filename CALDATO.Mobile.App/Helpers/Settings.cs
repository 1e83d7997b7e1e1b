/*
 * Keeps three values in the platform settings store through CrossSettings: the current and
 * previous device tokens and a serial number. Each property reads or writes its own store entry on
 * every access and caches nothing. An unset token reads as an empty string, and an unset serial
 * number reads as 0.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace CALDATO.Mobile.App.Helpers
{
    public static class Settings
    {
        /// <summary>
        /// Evaluated on each access, so every property goes straight to CrossSettings.Current.
        /// </summary>
        private static ISettings AppSettings => CrossSettings.Current;

        #region Setting Constants

        private const string DeviceTokenKey = "token_device";
        private const string LastDeviceTokenKey = "last_token_device";
        private const string NumeroSerieKey = "numero_serie";

        #endregion Setting Constants

        private static readonly string DeviceTokenDefault = string.Empty;
        private static readonly string LastDeviceTokenDefault = string.Empty;
        private static readonly int NumeroSerieDefault = 0;

        public static string DeviceToken
        {
            get => AppSettings.GetValueOrDefault(DeviceTokenKey, DeviceTokenDefault);
            set => AppSettings.AddOrUpdateValue(DeviceTokenKey, value);
        }

        public static string LastDeviceToken
        {
            get => AppSettings.GetValueOrDefault(LastDeviceTokenKey, LastDeviceTokenDefault);
            set => AppSettings.AddOrUpdateValue(LastDeviceTokenKey, value);
        }

        public static int NumeroSerie
        {
            get => AppSettings.GetValueOrDefault(NumeroSerieKey, NumeroSerieDefault);
            set => AppSettings.AddOrUpdateValue(NumeroSerieKey, value);
        }
    }
}
