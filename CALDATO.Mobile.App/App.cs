/*
 * Chooses the first page at startup from the connection check and the library serial number in
 * Settings, and starts App Center in OnStart. A ConexaoService is built with the build tag, which
 * it appends to the catalogue address. When this class handles its AbrirTerminalMobileEvent, the
 * handler builds the web view page through GarrozoWebViewPageFactory, which sets MainPage itself,
 * and keeps the page so OnResume can call SingleSignOn.
 */
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Microsoft.AppCenter.Push;
using CALDATO.Mobile.App.Helpers;
using CALDATO.Mobile.App.Infraestructure;
using CALDATO.Mobile.App.Models;
using CALDATO.Mobile.App.Services;
using CALDATO.Mobile.App.Views;
using Xamarin.Forms;

namespace CALDATO.Mobile.App
{
    public class App : Application
    {
        GarrozoWebViewPage garrozoWebViewPage;
        private const string BUILD = "2";

        public App()
        {
            ConexaoService conexaoService = new ConexaoService(BUILD);

            // A failed check shows the retry page, which reads the failure from
            // StatusConexaoCorrente.
            if (conexaoService.VerificaStatusConexao() != StatusConexao.ConectadoComSucesso)
            {
                conexaoService.AbrirTerminalMobileEvent -= AbrirTerminalMobile;
                MainPage = new FalhaConexaoPage(conexaoService);

                return;
            }

            // Zero means no library has been chosen yet, so the user picks one first.
            if (Settings.NumeroSerie == 0)
            {
                MainPage = new InstituicaoPage(conexaoService);
            }
            else
            {
                // This is subscribed only after VerificaStatusConexao, so that check's success
                // event with empty strings never reaches the handler; Conectar then raises the
                // event with the real address.
                conexaoService.AbrirTerminalMobileEvent += AbrirTerminalMobile;

                if (conexaoService.Conectar() != StatusConexao.ConectadoComSucesso)
                {
                    conexaoService.AbrirTerminalMobileEvent -= AbrirTerminalMobile;
                    MainPage = new FalhaConexaoPage(conexaoService);
                }
            }
            
        }

        protected override void OnStart()
        {
            // Handle when your app starts

            AppCenter.Start("android=<android-app-secret>;" +
                  "ios=<ios-app-secret>",
                  typeof(Push), typeof(Analytics), typeof(Crashes));

            // This blocks until the install ID is known. A DeviceToken that differs is kept in
            // LastDeviceToken before it is replaced: old A and new B give LastDeviceToken A and
            // DeviceToken B.
            var installId = AppCenter.GetInstallIdAsync().Result.ToString();

            if (!string.IsNullOrWhiteSpace(Settings.DeviceToken) && Settings.DeviceToken != installId)
            {
                Settings.LastDeviceToken = Settings.DeviceToken;
            }

            Settings.DeviceToken = installId;
        }

        private void AbrirTerminalMobile(string url, string dominio, string versaoMobile)
        {
            garrozoWebViewPage = GarrozoWebViewPageFactory.InstanciarMainPage(url, dominio, versaoMobile);
        }

        protected override void OnResume()
        {
            // This is null unless the page was opened by this class's handler during startup.
            garrozoWebViewPage?.SingleSignOn();
        }
    }
}
