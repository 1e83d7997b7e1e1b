using CALDATO.Mobile.App.Infraestructure;
using CALDATO.Mobile.App.Models;
using System;
using System.Collections.ObjectModel;

namespace CALDATO.Mobile.App.Services
{
    /// <summary>
    /// Wraps the connectivity checks and service calls. It raises AbrirTerminalMobileEvent whenever
    /// a check succeeds.
    /// </summary>
    public class ConexaoService
    {
        private Connectivity connectivity;
        private readonly string buildApp;

        public StatusConexao StatusConexaoCorrente { get; set; }

        public delegate void AbrirTerminalMobileEventHandler(string url, string dominio, string versaoMobile);
        public event AbrirTerminalMobileEventHandler AbrirTerminalMobileEvent;

        public ConexaoService(string buildApp)
        {
            this.buildApp = buildApp;
            connectivity = new Connectivity();
        }

        /// <summary>
        /// Fetches the saved library's terminal. Only on success is the event raised, with its URL.
        /// </summary>
        public StatusConexao Conectar()
        {
            StatusConexaoCorrente = ObterConexaoTerminal(out var url, out var dominio, out var versaoMobile);

            if (StatusConexaoCorrente == StatusConexao.ConectadoComSucesso)
            {
                AbrirTerminalMobile(url, dominio, versaoMobile);
            }

            return StatusConexaoCorrente;
        }

        /// <summary>
        /// On success the event is raised with empty strings, so subscribers at that moment receive
        /// blank values. A failure is kept in StatusConexaoCorrente.
        /// </summary>
        public StatusConexao VerificaStatusConexao()
        {
            if (connectivity.IsConnected)
            {
                // The reachability probe targets the service's "/versao" endpoint.
                if (connectivity.IsReachable(WebServiceMobile.Url + "/versao"))
                {
                    AbrirTerminalMobile(string.Empty, string.Empty, string.Empty);
                    return StatusConexao.ConectadoComSucesso;
                }
                return StatusConexaoCorrente = StatusConexao.ServicoIndisponivel;
            }
            return StatusConexaoCorrente = StatusConexao.SemConexaoInternet;
        }

        public ObservableCollection<Biblioteca> ObterBibliotecas(string filtro)
        {
            WebServiceMobile webServiceMobile = new WebServiceMobile();
            try
            {
                return webServiceMobile.ObterListaBiblioteca(filtro);
            }
            catch (AggregateException)
            {
                // The service could not be reached, such as on a timeout: no list, as for a
                // non-success status.
                return null;
            }
        }

        private StatusConexao ObterConexaoTerminal(out string url, out string dominio, out string versaoMobile)
        {
            url = null;
            dominio = null;
            versaoMobile = null;

            WebServiceMobile webServiceMobile = new WebServiceMobile();
            TerminalBiblioteca terminalBiblioteca;
            try
            {
                terminalBiblioteca = webServiceMobile.ObterTerminalBiblioteca();
            }
            catch (AggregateException)
            {
                // A timeout or network failure on the blocking call is a failure status, not an
                // exception for the pages.
                return StatusConexao.ServicoIndisponivel;
            }

            // Null when the service answers with an error status.
            if (terminalBiblioteca != null && connectivity.IsReachable(terminalBiblioteca.Url))
            {
                // Example: a terminal URL ending in "?acesso=app" becomes
                // "...?acesso=app&build_app=2" with BUILD "2".
                url = terminalBiblioteca.Url + "&build_app=" + buildApp;
                dominio = terminalBiblioteca.Dominio;
                versaoMobile = terminalBiblioteca.VersaoMobile;
                return StatusConexao.ConectadoComSucesso;
            }

            return StatusConexao.TerminalMobileInacessivel;
        }

        private void AbrirTerminalMobile(string url, string dominio, string versaoMobile)
        {
            AbrirTerminalMobileEvent?.Invoke(url, dominio, versaoMobile);
        }
    }
}
