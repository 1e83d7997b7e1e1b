// Stand-in for Xamarin.Forms' Android platform, which no registry serves: the activity that hosts
// the Forms application, and the renderers that give Forms elements their Android side on the
// device stand-in. The web view loads pages with HttpClient and prints each script it is sent.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Entry), typeof(EntryRenderer))]
[assembly: ExportRenderer(typeof(WebView), typeof(WebViewRenderer))]

namespace Xamarin.Forms.Platform.Android
{
    public interface IVisualElementRenderer : IRegisterable
    {
        void SetElement(VisualElement element);
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public class FormsApplicationActivity : Activity
    {
        private Application application;
        private bool paused;

        // Page.DisplayAlert becomes a dialog of this activity.
        protected void LoadApplication(Application application)
        {
            // This only keeps the application and hooks alerts, while the real one also puts the
            // main page on screen.
            this.application = application;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) =>
            {
                var dialog = new AlertDialog.Builder(this).Create();
                dialog.SetTitle(alert.Title);
                dialog.SetMessage(alert.Message);
                dialog.SetButton(alert.Accept, (s, e) => alert.SetResult(true));
                dialog.SetButton2(alert.Cancel, (s, e) => alert.SetResult(false));
                dialog.Show();
            });
        }

        protected override void OnStart() => application.SendStart();

        protected override void OnDestroy() => MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);

        protected override void OnPause()
        {
            paused = true;
            application.SendSleep();
        }

        protected override void OnResume()
        {
            if (paused)
            {
                application.SendResume();
            }
            paused = false;
        }
    }

    public class EntryRenderer : IVisualElementRenderer
    {
        public EditText Control { get; private set; }

        public void SetElement(VisualElement element) => OnElementChanged(new ElementChangedEventArgs<Entry>(null, (Entry)element));

        protected virtual void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            if (e.NewElement != null && Control == null)
            {
                // The EditText is never tied to the Entry's text, which Android's renderer keeps
                // in step.
                Control = new EditText();
            }
        }
    }

    public class WebViewRenderer : IVisualElementRenderer
    {
        private static readonly HttpClient http = new HttpClient();
        private readonly List<string> history = new List<string>();
        private IWebViewController view;

        public string Address { get; private set; }
        public string Html { get; private set; }
        public bool Loading { get; private set; }

        public void SetElement(VisualElement element)
        {
            view = (IWebViewController)element;
            // Scripts are printed, never run, and give null, unlike Android's web view, which runs
            // them in the page.
            view.EvaluateJavaScriptRequested += script =>
            {
                Console.WriteLine("[js] " + script);
                return Task.FromResult<string>(null);
            };
            view.GoBackRequested += (s, e) =>
            {
                var previous = history[history.Count - 2];
                history.RemoveRange(history.Count - 2, 2);
                Load(previous);
            };
            Load(((UrlWebViewSource)((WebView)element).Source).Url);
        }

        // A link followed: the page may cancel it while navigating.
        public async void Load(string url)
        {
            var source = new UrlWebViewSource { Url = url };
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, url);
            view.SendNavigating(navigating);
            if (navigating.Cancel)
            {
                return;
            }

            (Address, Html, Loading) = (url, null, true);
            var result = WebNavigationResult.Success;
            try
            {
                // Only the HTML text is fetched, so nothing is rendered and no page script runs.
                Html = await http.GetStringAsync(url);
            }
            catch (Exception)
            {
                result = WebNavigationResult.Failure;
            }
            Loading = false;
            history.Add(url);
            view.CanGoBack = history.Count > 1;
            view.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, url, result));
        }
    }
}
