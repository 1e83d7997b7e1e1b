/*
 * A WebView that loads the site under one domain and steps into its navigation to link the page
 * with the device. Navigating sorts each URL. Off-domain links go to the OS, except the
 * barcodescanner address, which opens a native scanner whose result is sent back through
 * JavaScript. On-domain URLs with flags start downloads, open externally, or sign in or out. Login
 * stores the user through IDadosDevice and registers the push token with GerenciaTokenService, and
 * logoff undoes both. The first completed load replays a stored login by single sign-on.
 */
using Newtonsoft.Json.Linq;
using CALDATO.Mobile.App.Helpers;
using CALDATO.Mobile.App.Mapeadores;
using CALDATO.Mobile.App.Models;
using CALDATO.Mobile.App.Services;
using System;
using System.Net.Http;
using Xamarin.Forms;
using ZXing.Mobile;
using ZXing.Net.Mobile.Forms;

namespace CALDATO.Mobile.App.Infraestructure
{
    public class GarrozoWebView : WebView
    {
        private readonly string _dominio;
        private readonly string _versaoMobile;
        /// <summary>
        /// True until the first Navigated event, so single sign-on runs once per view.
        /// </summary>
        private bool _primeiroAcesso;

        public GarrozoWebView(string url, string dominio, string versaoMobile)
        {
            Source = url;
            VerticalOptions = LayoutOptions.FillAndExpand;
            HorizontalOptions = LayoutOptions.FillAndExpand;

            _dominio = dominio;
            _versaoMobile = versaoMobile;

            Navigating += OnWebViewNavigating;
            Navigated += OnWebViewNavigated;
            _primeiroAcesso = true;
        }

        /// <summary>
        /// The first completed load runs single sign-on and nothing else, whatever its URL; later
        /// loads whose URL contains logout clear the stored user.
        /// </summary>
        private void OnWebViewNavigated(object sender, WebNavigatedEventArgs e)
        {
            if (_primeiroAcesso)
            {
                SingleSignon();
                _primeiroAcesso = false;
                return;
            }

            if (e.Url.Contains("logout"))
            {
                EfetuouLogoff();
            }
        }

        private void OnWebViewNavigating(object sender, WebNavigatingEventArgs e)
        {
            // Off-domain URLs never load inside the view: each is cancelled after going to the
            // scanner or the OS.
            if (!PertenceAoDominio(e.Url))
            {
                if (e.Url.StartsWith("http://barcodescanner"))
                {
                    LerCodigoBarras();
                    e.Cancel = true;
                    return;
                }

                Device.OpenUri(new Uri(e.Url));
                e.Cancel = true;
                return;
            }

            // The checks run in this order, so a URL with several flags takes the first match;
            // only the branches that set Cancel stop the page loading.
            if (e.Url.Contains("&downloadApp=1"))
            {
                // On platforms other than iOS and Android the download URL is not cancelled and
                // loads in the view.
                switch (Device.RuntimePlatform)
                {                    
                    case Device.iOS:
                        Device.OpenUri(new Uri(e.Url));
                        e.Cancel = true;
                        break;
                    case Device.Android:
                        DownloadArquivo(e.Url);
                        e.Cancel = true;
                        break;
                }
            }
            else if (e.Url.Contains("&VisualizarPDF=1") || e.Url.Contains("&AbreExternamente=1"))
            {
                Device.OpenUri(new Uri(e.Url));
                e.Cancel = true;
            }
            else if (e.Url.Contains("&retorno_login=1") && !e.Url.Contains("#/"))
            {
                var mapeador = new UsuarioMapeador();
                var usuario = mapeador.Map(e.Url);

                if (usuario != null)
                {
                    EfetuouLogin(usuario);
                }
            }
            else if (e.Url.Contains("&retorno_login=0") || (e.Url.Contains("logout") && e.Url.Contains("#/")))
            {
                EfetuouLogoff();
            }
        }

        private bool PertenceAoDominio(string url)
        {
            if (url == null || !url.StartsWith(_dominio, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            if (url.Length == _dominio.Length || _dominio.EndsWith("/"))
            {
                return true;
            }

            var proximo = url[_dominio.Length];
            return proximo == '/' || proximo == '?' || proximo == '#';
        }

        private async void LerCodigoBarras()
        {
            var scanPage = new ZXingScannerPage();

            scanPage.OnScanResult += (result) =>
            {
                scanPage.IsScanning = false;

                // The scan callback moves to the main thread, where the scanner page is popped
                // before the code is sent to the page.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Navigation.PopAsync();
                    PreencherCodigoBarras(result.Text);
                });
            };

            await Navigation.PushAsync(scanPage);
        }

        private void PreencherCodigoBarras(string codigo)
        {
            if (!string.IsNullOrWhiteSpace(codigo))
            {
                // Calls the page's preencherCodigoBarras with the code as a quoted literal; blank
                // codes are skipped and the call is not awaited.
                EvaluateJavaScriptAsync("preencherCodigoBarras('" + EscaparJavaScript(codigo) + "')");
            }
        }

        private static string EscaparJavaScript(object valor)
        {
            var texto = valor?.ToString() ?? string.Empty;
            // Backslashes are doubled before quotes are escaped, or the backslash added for a
            // quote would be doubled too; a'b\c becomes a\'b\\c.
            return texto.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        private void DownloadArquivo(string url)
        {
            string nomeArquivo;

            if (ObterNomeArquivo(url, out nomeArquivo))
            {
                DependencyService.Get<IDownloadArquivo>().Download(url, nomeArquivo);
            }
        }

        private bool ObterNomeArquivo(string url, out string nomeArquivo)
        {
            string urlRequisicao = FormatarUrlRequisicaoNomeArquivo(url);
            try
            {
                nomeArquivo = RequisitarNomeArquivo(urlRequisicao);
                return true;
            }
            catch (Exception)
            {
                nomeArquivo = null;
                return false;
            }
        }

        private string FormatarUrlRequisicaoNomeArquivo(string url)
        {
            var parametros = HttpUtility.ParseQueryString(new Uri(url));
            return $"{_dominio}/mobile/nomearquivo.{_versaoMobile}?codigo={parametros["codigo"]}";
        }

        private string RequisitarNomeArquivo(string url)
        {
            // Synchronous and blocking; an error status throws, and the trimmed body of a success
            // is used directly as the file name.
            using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) })
            using (var resposta = client.GetAsync(url).Result)
            {
                return resposta.EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result.Trim();
            }
        }

        public void SingleSignon()
        {
            var usuario = DependencyService.Get<IDadosDevice>().GetAppUsuario();
            if (usuario != null)
            {
                // Passes the stored credentials to the page's autenticarSingleSignon; the third
                // argument is Externo with a space on each side.
                EvaluateJavaScriptAsync($"autenticarSingleSignon('{EscaparJavaScript(usuario.Identificacao)}', '{EscaparJavaScript(usuario.Senha)}', ' {usuario.Externo} ')");
                RegistrarToken(usuario);
            }          
        }

        private void RegistrarToken(Usuario usuario)
        {
            var tokenAtual = Settings.DeviceToken;
            var ultimoToken = Settings.LastDeviceToken;

            // With no device token nothing is registered; any platform other than Android is
            // reported as iOS.
            if (!string.IsNullOrWhiteSpace(tokenAtual))
            {
                var deviceType = Device.RuntimePlatform == Device.Android ? DeviceType.Android : DeviceType.iOS;
                var gerenciaTokenService = new GerenciaTokenService(_dominio, _versaoMobile);
                gerenciaTokenService.RegistrarToken(usuario.Codigo, deviceType, tokenAtual, ultimoToken);
            }
        }

        private void DesregistrarToken()
        {
            var tokenAtual = Settings.DeviceToken;
            if (!string.IsNullOrWhiteSpace(tokenAtual))
            {
                var gerenciaTokenService = new GerenciaTokenService(_dominio, _versaoMobile);
                gerenciaTokenService.DesregistrarToken(tokenAtual);
            }
        }

        private void EfetuouLogin(Usuario usuario)
        {
            // The user is stored so that a later view's first load can replay the login.
            DependencyService.Get<IDadosDevice>().GravarAppUsuario(usuario);
            RegistrarToken(usuario);
        }

        private void EfetuouLogoff()
        {
            // The last-token setting is left as it is; only the current token is unregistered.
            DependencyService.Get<IDadosDevice>().RemoveAppUsuario();
            DesregistrarToken();
        }
    }
}
