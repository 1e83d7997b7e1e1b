/*
 * Hosts the GarrozoWebView for the catalogue address, sends the hardware back button to the web
 * view's history first, and passes SingleSignOn through to the view.
 */
using CALDATO.Mobile.App.Helpers;
using CALDATO.Mobile.App.Infraestructure;
using Xamarin.Forms;

namespace CALDATO.Mobile.App.Views
{
    public class GarrozoWebViewPage : ContentPage
    {
        private readonly GarrozoWebView garrozoWebView;

        public GarrozoWebViewPage(string url, string dominio, string versaoMobile)
        {
            garrozoWebView = new GarrozoWebView(url, dominio, versaoMobile);

            // Only iOS gets the 20-unit top padding; other platforms get none.
            Padding = new Thickness(0, Device.RuntimePlatform == Device.iOS ? 20 : 0, 0, 0);
            Content = garrozoWebView;
        }

        protected override bool OnBackButtonPressed()
        {
            if (garrozoWebView.CanGoBack)
            {
                garrozoWebView.GoBack();
                // Returning true marks the press as handled, so the page stays open.
                return true;
            }

            return base.OnBackButtonPressed();
        }

        public void SingleSignOn()
        {
            garrozoWebView.SingleSignon();
        }
    }
}
