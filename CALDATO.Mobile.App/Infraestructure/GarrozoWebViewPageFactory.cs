/*
 * Builds the web view page for a catalogue address, hides its navigation bar, and makes it the
 * application's main page inside a NavigationPage, returning the page so callers can keep it.
 */
using CALDATO.Mobile.App.Views;
using Xamarin.Forms;

namespace CALDATO.Mobile.App.Infraestructure
{
    public static class GarrozoWebViewPageFactory
    {
        public static GarrozoWebViewPage InstanciarMainPage(string url, string dominio, string versaoMobile)
        {
            var garrozoWebViewPage = new GarrozoWebViewPage(url, dominio, versaoMobile);
            NavigationPage.SetHasNavigationBar(garrozoWebViewPage, false);
            Xamarin.Forms.Application.Current.MainPage = new NavigationPage(garrozoWebViewPage);
            return garrozoWebViewPage;
        }
    }
}
