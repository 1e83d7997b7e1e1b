// Stand-in for Microsoft App Center (AppCenter, Analytics, Crashes, Push), a service that can't be
// had here. Start prints the services started; the install id is kept in the device folder, so it
// stays the same from start to start; the device stand-in's "push TITLE | MESSAGE" is a push
// notification arriving.
using System;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Settings;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services) =>
            Console.WriteLine("[appcenter] Start: " + string.Join(", ", services.Select(s => s.Name)));

        public static Task<Guid?> GetInstallIdAsync()
        {
            var store = new DeviceStore("appcenter.json");
            if (!store.Values.TryGetValue("InstallId", out var id))
            {
                store.Values["InstallId"] = id = Guid.NewGuid().ToString();
                store.Save();
            }
            return Task.FromResult<Guid?>(Guid.Parse(id));
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public class Analytics { }
}

namespace Microsoft.AppCenter.Crashes
{
    public class Crashes { }
}

namespace Microsoft.AppCenter.Push
{
    public class PushNotificationReceivedEventArgs : EventArgs
    {
        public string Title { get; set; }
        public string Message { get; set; }
    }

    public class Push
    {
        public static event EventHandler<PushNotificationReceivedEventArgs> PushNotificationReceived;

        public static void Receive(string title, string message) =>
            PushNotificationReceived?.Invoke(null, new PushNotificationReceivedEventArgs { Title = title, Message = message });
    }
}
