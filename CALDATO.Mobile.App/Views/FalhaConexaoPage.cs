/*
 * Shows a logo, a failure message and a retry button after a failed connection, and moves on once
 * the connection works. The message is chosen from the service's StatusConexaoCorrente. A retry
 * runs VerificaStatusConexao and then Conectar on a worker thread. Success is handled through
 * AbrirTerminalMobileEvent, which this page subscribes to and which replaces the main page with
 * the library search page or the web view page. A failure shows the new message and brings the
 * button back.
 */
using CALDATO.Mobile.App.Helpers;
using CALDATO.Mobile.App.Infraestructure;
using CALDATO.Mobile.App.Models;
using CALDATO.Mobile.App.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CALDATO.Mobile.App.Views
{
    public class FalhaConexaoPage : ContentPage
    {
        private Button botaoTentarNovamente;
        private Label mensagemConexao;
        private ConexaoService conexaoService;
        private const string CONECTANDO = "Conectando...";
        private Color azulPadrao;
        
        public FalhaConexaoPage(ConexaoService conexaoService)
        {
            azulPadrao = Color.FromHex("185281");
            this.conexaoService = conexaoService;
            // The handler stays subscribed until a usable event arrives, and it removes itself
            // before switching pages.
            conexaoService.AbrirTerminalMobileEvent += AbrirTerminalMobile;

            BackgroundColor = Color.White;
            var logo = CriarLogo();
            // The message comes from the state left by the last check. StatusConexaoCorrente is
            // set by Conectar and by a failed VerificaStatusConexao.
            var mensagem = ObterMensagemFalhaConexao(conexaoService.StatusConexaoCorrente);
            mensagemConexao = CriarMensagemConexao(mensagem);
            botaoTentarNovamente = CriarBotaoTentarNovamente();

            var layout = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                Spacing = 100,
                Children =
                {
                    new StackLayout
                    {
                        Spacing = 30,
                        Children =
                        {
                            logo,
                            mensagemConexao
                        }
                    },
                    botaoTentarNovamente
                }
            };

            Content = layout;
        }

        private string ObterMensagemFalhaConexao(StatusConexao statusConexao)
        {
            // Any other status, such as TerminalMobileInacessivel, falls through to the generic
            // message.
            switch (statusConexao)
            {
                case StatusConexao.SemConexaoInternet:
                    return "Sem conexão com a internet.";
                case StatusConexao.ServicoIndisponivel:
                    return "Não foi possível se conectar ao servidor.\nVerifique sua conexão com a internet.";
                default:
                    return "Não foi possível se conectar ao servidor.";
            }
        }

        private Image CriarLogo()
        {
            var logo = new Image
            {
                Source = ImageSource.FromResource("CALDATO.Mobile.App.Images.logo.png")
            };

            return logo;
        }

        private Label CriarMensagemConexao(string mensagem)
        {
            var label = new Label
            {
                Text = mensagem,
                TextColor = azulPadrao,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
            };

            return label;
        }

        private Button CriarBotaoTentarNovamente()
        {
            var botao = new Button
            {
                Text = "Tentar novamente",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = azulPadrao,
                TextColor = Color.White,
                WidthRequest = 200,
            };

            botao.Clicked += OnTentarNovamenteClicked;

            return botao;
        }

        private bool Reconectar()
        {
            // When the serial number is zero, the success event from this check has already queued
            // the switch to the search page, and Conectar still runs afterwards.
            if (conexaoService.VerificaStatusConexao() != StatusConexao.ConectadoComSucesso)
            {
                return false;
            }

            var resultado = conexaoService.Conectar();

            return resultado == StatusConexao.ConectadoComSucesso;
        }

        private void AbrirTerminalMobile(string url, string dominio, string versaoMobile)
        {
            // With a library saved, the empty values from VerificaStatusConexao are passed over: the
            // event from Conectar brings the catalogue's address.
            if (Settings.NumeroSerie != 0 && string.IsNullOrEmpty(url))
            {
                return;
            }

            // Removing the handler before switching stops a later event from the same service from
            // opening a second page.
            conexaoService.AbrirTerminalMobileEvent -= AbrirTerminalMobile;

            if (Settings.NumeroSerie == 0)
            {
                // The event can arrive on the retry's worker thread, so the page change is
                // marshalled to the main thread.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() => Xamarin.Forms.Application.Current.MainPage = new InstituicaoPage(conexaoService));
            }else
            {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() => GarrozoWebViewPageFactory.InstanciarMainPage(url, dominio, versaoMobile));
            }
        }

        private void AtualizarInterface(string mensagem, bool visivel)
        {
            botaoTentarNovamente.IsVisible = visivel;
            mensagemConexao.Text = mensagem;
        }

        private async void OnTentarNovamenteClicked(object sender, EventArgs e)
        {
            // The button is hidden while connecting so a second tap can't start another retry.
            AtualizarInterface(CONECTANDO, false);

            await Task.Run(() =>
            {
              return Reconectar();
            })            
            .ContinueWith(task =>
            {
                // A true result leaves the page as it is, because the event handler has already
                // queued the page change. If Reconectar throws, the task is faulted and the page
                // keeps the connecting message with the button hidden.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    // An HTTP failure comes back from Reconectar as false, with its status kept in
                    // StatusConexaoCorrente.
                    if (task.Status == TaskStatus.RanToCompletion && task.Result == false)
                    {
                        var mensagem = ObterMensagemFalhaConexao(conexaoService.StatusConexaoCorrente);
                        AtualizarInterface(mensagem, true);
                    }                    
                });
            });            
        }
    }
}
