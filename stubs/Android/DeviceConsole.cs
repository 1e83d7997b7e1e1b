// Stand-in for the Android device's screen and touch: a console on the device's main thread. After
// each step it prints the page shown, when that changed: its labels, text field, button, numbered
// list items, the web view's address and links, and the open dialogs. Commands, one a line: type
// TEXT, tap N, ok, cancel, click, open URL, scan CODE, back, push TITLE | MESSAGE, sleep, resume,
// airplane on|off, quit. Tests call the same public methods.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Android.Content.PM;
using Microsoft.AppCenter.Push;
using Plugin.Connectivity;
using Plugin.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using ZXing.Mobile;
using ZXing.Net.Mobile.Forms;

namespace Android.App
{
    public static class DeviceConsole
    {
        private static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        private static readonly List<AlertDialog> dialogs = new List<AlertDialog>();
        private static readonly Dictionary<VisualElement, IVisualElementRenderer> renderers = new Dictionary<VisualElement, IVisualElementRenderer>();
        private static Thread mainThread;
        private static Activity activity;
        private static Page shownPage;
        private const string CameraPermission = "android.permission.CAMERA";

        /// <summary>
        /// What the screen shows now.
        /// </summary>
        public static string Screen { get; private set; }

        public static bool OnMainThread => Thread.CurrentThread == mainThread;

        public static void Post(Action action) => queue.Add(action);

        /// <summary>
        /// Launches the activity on the device, in place of the one before, which is destroyed: created,
        /// started, resumed.
        /// </summary>
        public static void Start(Activity launched)
        {
            if (mainThread == null)
            {
                mainThread = new Thread(Loop) { IsBackground = true };
                mainThread.Start();
            }
            Do(() =>
            {
                activity?.Destroy();
                activity = launched;
                dialogs.Clear();
                renderers.Clear();
                shownPage = null;
                Screen = null;
                launched.Launch();
            });
        }

        /// <summary>
        /// Reads commands, one a line, until "quit" or the end of the input.
        /// </summary>
        public static void Run(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()?.Trim()) != null && line != "quit")
            {
                Command(line);
            }
        }

        /// <summary>
        /// Runs one command on the main thread and waits for it.
        /// </summary>
        public static void Command(string line)
        {
            var verb = line.Split(' ')[0];
            var argument = line.Substring(verb.Length).Trim();
            Do(() =>
            {
                switch (verb)
                {
                    case "type": Find<Entry>().Text = argument; break;
                    case "tap": Find<ListView>().NotifyRowTapped(int.Parse(argument) - 1, null); break;
                    case "ok": Answer(dialogs.Last(), true); break;
                    case "cancel": Answer(dialogs.Last(), false); break;
                    case "click": ((IButtonController)Find<Button>()).SendClicked(); break;
                    case "open": ((WebViewRenderer)RendererOf(Find<WebView>())).Load(argument); break;
                    case "scan": Camera.Scan(argument); break;
                    case "back":
                        // Where the page leaves back unhandled, Android finishes the activity,
                        // while here a line is printed and the app runs on.
                        if (!Xamarin.Forms.Application.Current.MainPage.SendBackButtonPressed())
                        {
                            Console.WriteLine("[android] back leaves the app");
                        }
                        break;
                    case "push":
                        var parts = argument.Split('|');
                        Push.Receive(parts[0].Trim(), parts.Length > 1 ? parts[1].Trim() : "");
                        break;
                    case "sleep": activity.Pause(); break;
                    case "resume": activity.Resume(); break;
                    case "airplane": CrossConnectivity.Current.AirplaneMode = argument == "on"; break;
                    default: Console.WriteLine("commands: type TEXT, tap N, ok, cancel, click, open URL, scan CODE, back, push TITLE | MESSAGE, sleep, resume, airplane on|off, quit"); break;
                }
            });
        }

        public static IVisualElementRenderer RendererOf(VisualElement element) => renderers[element];

        internal static void Show(AlertDialog dialog)
        {
            // As Android's BadTokenException: a destroyed activity has no window to show a dialog in.
            if (((Activity)dialog.Context).Destroyed)
            {
                throw new InvalidOperationException("Unable to add window -- is your activity running?");
            }
            dialogs.Add(dialog);
        }

        internal static void Dismiss(AlertDialog dialog) => dialogs.Remove(dialog);

        private static void Answer(AlertDialog dialog, bool accept)
        {
            dialog.Dismiss();
            (accept ? dialog.OnAccept : dialog.OnCancel)?.Invoke(dialog, EventArgs.Empty);
        }

        private static void Do(Action action)
        {
            var done = new ManualResetEventSlim();
            Post(action);
            Post(done.Set);
            done.Wait();
        }

        private static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new MainThreadContext());
            foreach (var action in queue.GetConsumingEnumerable())
            {
                // An exception on Android's main thread ends the app, while here it is printed and
                // the loop takes the next action.
                try
                {
                    action();
                    Refresh();
                }
                catch (Exception e)
                {
                    Console.WriteLine($"[android] {e.GetType().Name}: {e.Message}");
                }
            }
        }

        private static T Find<T>() where T : Element =>
            Find<T>(CurrentPage) ?? throw new InvalidOperationException($"no {typeof(T).Name} on the screen");

        private static T Find<T>(Element element) where T : Element =>
            element is VisualElement visual && !visual.IsVisible ? null
            : element as T ?? ((IElementController)element).LogicalChildren.Select(Find<T>).FirstOrDefault(found => found != null);

        private static Page CurrentPage
        {
            get
            {
                var page = Xamarin.Forms.Application.Current?.MainPage;
                return page is NavigationPage navigation ? navigation.CurrentPage : page;
            }
        }

        private static void Refresh()
        {
            var page = CurrentPage;
            if (page == null)
            {
                return;
            }
            if (page != shownPage)
            {
                shownPage = page;
                page.IsPlatformEnabled = true;
                // Android asks once a device; the answer is kept with the device's files.
                if (page is ZXingScannerPage && new DeviceStore("permissions.json").Get(CameraPermission, "") != nameof(Permission.Granted))
                {
                    AskCameraPermission();
                }
            }

            var screen = new StringBuilder($"== {page.GetType().Name} ==\n");
            Draw(page, screen, true);
            foreach (var dialog in dialogs)
            {
                screen.Append($"[dialog] {dialog.Title}\n{dialog.Message}\n[ok: {dialog.Accept}]");
                screen.Append(dialog.Cancel != null ? $" [cancel: {dialog.Cancel}]\n" : "\n");
            }
            if (screen.ToString() != Screen)
            {
                Console.Write(Screen = screen.ToString());
            }
        }

        // Draws an element and its children; those of the page get their renderers.
        private static void Draw(Element element, StringBuilder screen, bool ofPage)
        {
            if (element is VisualElement visual)
            {
                if (!visual.IsVisible)
                {
                    return;
                }
                if (ofPage && !renderers.ContainsKey(visual))
                {
                    var renderer = renderers[visual] = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(visual);
                    renderer?.SetElement(visual);
                }
            }

            switch (element)
            {
                case Label label:
                    screen.AppendLine(label.Text);
                    break;
                case Entry entry:
                    screen.AppendLine("[text] " + (string.IsNullOrEmpty(entry.Text) ? $"({entry.Placeholder})" : entry.Text));
                    break;
                case Button button:
                    screen.AppendLine("[button] " + button.Text);
                    break;
                case Image image:
                    using (var stream = (image.Source as StreamImageSource)?.Stream(CancellationToken.None).Result)
                    {
                        screen.AppendLine(stream == null ? "[no image]" : $"[image {stream.Length} bytes]");
                    }
                    break;
                case WebView web:
                    var browser = (WebViewRenderer)RendererOf(web);
                    screen.AppendLine("[web] " + (browser.Loading ? "loading " : "") + browser.Address);
                    foreach (Match link in Regex.Matches(browser.Html ?? "", "href=\"([^\"]*)\""))
                    {
                        screen.AppendLine("  " + link.Groups[1].Value);
                    }
                    break;
                case ListView list:
                    var number = 0;
                    // Every item gets a row from a fresh cell, where Android's list builds views
                    // only for the rows on the screen.
                    foreach (var item in list.ItemsSource ?? new object[0])
                    {
                        var cell = (ViewCell)list.ItemTemplate.CreateContent();
                        cell.BindingContext = item;
                        var row = new StringBuilder();
                        Draw(cell.View, row, false);
                        screen.AppendLine($"{++number}. " + row.ToString().Replace(Environment.NewLine, " ").Trim());
                    }
                    break;
            }

            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                Draw(child, screen, ofPage);
            }
        }

        private static void AskCameraPermission()
        {
            var dialog = new AlertDialog.Builder(activity).Create();
            dialog.SetTitle("Allow CALDATO to take pictures and record video?");
            dialog.SetButton("Allow", (s, e) => AnswerCameraPermission(Permission.Granted));
            dialog.SetButton2("Deny", (s, e) => AnswerCameraPermission(Permission.Denied));
            dialog.Show();
        }

        private static void AnswerCameraPermission(Permission answer)
        {
            var permissions = new DeviceStore("permissions.json");
            permissions.Values[CameraPermission] = answer.ToString();
            permissions.Save();
            // The request code is always 0 here, where Android passes back the code the request
            // was made with.
            activity.OnRequestPermissionsResult(0, new[] { CameraPermission }, new[] { answer });
        }

        // Continuations of awaits begun on the main thread come back to it, as on Android.
        private class MainThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback callback, object state) => DeviceConsole.Post(() => callback(state));
        }
    }
}
