// Stand-in for the Android device's API (Mono.Android), which no registry serves here: the types
// and members that the Android head uses. Preferences are kept in the device folder, the download
// manager really downloads into its Downloads folder, and dialogs appear on the device console.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Plugin.Settings;

namespace Android.Runtime
{
    public interface IJavaObject { }
}

namespace Android.OS
{
    public class Bundle { }

    public static class Environment
    {
        /// <summary>
        /// Android's value is "Download", not "Downloads".
        /// </summary>
        public const string DirectoryDownloads = "Downloads";
    }
}

namespace Android.Net
{
    public class Uri
    {
        private readonly string text;

        private Uri(string text) => this.text = text;

        public static Uri Parse(string text) => new Uri(text);

        public override string ToString() => text;
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400 }

    public enum Permission { Denied = -1, Granted = 0 }
}

namespace Android.Content
{
    public class Context : Runtime.IJavaObject
    {
        public const string DownloadService = "download";

        /// <summary>
        /// A new manager is made on each call, and any other name gives null, where Android serves
        /// many system services by name.
        /// </summary>
        public object GetSystemService(string name) => name == DownloadService ? new App.DownloadManager() : null;
    }

    public interface ISharedPreferences
    {
        int GetInt(string key, int defValue);
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor Remove(string key);
        void Apply();
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        /// <summary>
        /// The context is ignored and a new object is made on each call, where Android names the
        /// file after the context's package.
        /// </summary>
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) => new FilePreferences();

        private class FilePreferences : ISharedPreferences, ISharedPreferencesEditor
        {
            private readonly DeviceStore store = new DeviceStore("preferences.json");

            public int GetInt(string key, int defValue) => store.Get(key, defValue);

            public string GetString(string key, string defValue) => store.Get(key, defValue);

            /// <summary>
            /// Puts go straight into store.Values, while an Android editor's changes stay unseen
            /// until Apply or Commit.
            /// </summary>
            public ISharedPreferencesEditor Edit() => this;

            public ISharedPreferencesEditor PutInt(string key, int value) => PutString(key, value.ToString());

            public ISharedPreferencesEditor PutString(string key, string value)
            {
                store.Values[key] = value;
                return this;
            }

            public ISharedPreferencesEditor Remove(string key)
            {
                store.Values.Remove(key);
                return this;
            }

            public void Apply() => store.Save();
        }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        private readonly uint argb;

        private Color(uint argb) => this.argb = argb;

        public static Color White => new Color(0xFFFFFFFF);
        public static Color Gray => new Color(0xFF888888);

        public int ToArgb() => (int)argb;
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable { }

    public class GradientDrawable : Drawable
    {
        public float CornerRadius { get; private set; }
        public int Color { get; private set; }

        public void SetCornerRadius(float radius) => CornerRadius = radius;

        public void SetColor(int argb) => Color = argb;
    }
}

namespace Android.Content.Res
{
    public class ColorStateList
    {
        public int DefaultColor { get; private set; }

        public static ColorStateList ValueOf(Color color) => new ColorStateList { DefaultColor = color.ToArgb() };
    }
}

namespace Android.Views
{
    public class View
    {
        public Drawable Background { get; private set; }

        public void SetBackground(Drawable background) => Background = background;
    }
}

namespace Android.Widget
{
    public class EditText : View
    {
        public ColorStateList HintTextColors { get; private set; }

        public void SetHintTextColor(ColorStateList colors) => HintTextColors = colors;
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Application
    {
        public static Context Context { get; internal set; }
    }

    public class Activity : Context
    {
        /// <summary>
        /// These bases are empty, so nothing happens here when an override skips the base call,
        /// where Android throws SuperNotCalledException.
        /// </summary>
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnDestroy() { }

        internal bool Destroyed { get; private set; }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        // The device's side of the lifecycle: launched, sent to the background, brought back, finished.
        internal void Launch()
        {
            // Android's Application.Context is the application's own context, not the activity.
            Application.Context = this;
            OnCreate(null);
            OnStart();
            OnResume();
        }

        /// <summary>
        /// Android also stops and restarts the activity, while here only OnPause and OnResume run.
        /// </summary>
        internal void Pause() => OnPause();

        internal void Resume() => OnResume();

        internal void Destroy()
        {
            Destroyed = true;
            OnDestroy();
        }
    }

    public class AlertDialog
    {
        internal readonly Context Context;
        internal string Title, Message, Accept, Cancel;
        internal EventHandler OnAccept, OnCancel;

        private AlertDialog(Context context) => Context = context;

        // The console shows no icons.
        public void SetIcon(int resId) { }

        public void SetTitle(string title) => Title = title;

        public void SetMessage(string message) => Message = message;

        public void SetButton(string text, EventHandler handler) => (Accept, OnAccept) = (text, handler);

        public void SetButton2(string text, EventHandler handler) => (Cancel, OnCancel) = (text, handler);

        public void Show() => DeviceConsole.Show(this);

        public void Dismiss() => DeviceConsole.Dismiss(this);

        public class Builder
        {
            private readonly Context context;

            public Builder(Context context) => this.context = context;

            public AlertDialog Create() => new AlertDialog(context);
        }
    }

    public enum DownloadVisibility { VisibleNotifyCompleted = 1 }

    public class DownloadManager
    {
        /// <summary>
        /// Unlike Android's Enqueue, this returns no download id.
        /// </summary>
        public void Enqueue(Request request) => Task.Run(async () =>
        {
            try
            {
                var content = await new HttpClient().GetByteArrayAsync(request.Uri.ToString());
                var folder = Path.Combine(DeviceStore.Folder, request.Folder);
                Directory.CreateDirectory(folder);
                File.WriteAllBytes(Path.Combine(folder, request.Name), content);
                Console.WriteLine($"[notification] Download complete: {request.Name}");
            }
            catch (Exception e)
            {
                Console.WriteLine($"[notification] Download failed: {request.Name}: {e.Message}");
            }
        });

        public class Request
        {
            internal readonly Net.Uri Uri;
            internal string Folder, Name;

            public Request(Net.Uri uri) => Uri = uri;

            /// <summary>
            /// Both calls are ignored, and completion or failure is always printed.
            /// </summary>
            public void AllowScanningByMediaScanner() { }

            public void SetNotificationVisibility(DownloadVisibility visibility) { }

            public void SetDestinationInExternalPublicDir(string dirType, string subPath) => (Folder, Name) = (dirType, subPath);
        }
    }
}
