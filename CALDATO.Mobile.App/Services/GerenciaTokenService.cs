/*
 * Posts form-encoded requests to the catalogue's token endpoint to register or unregister a device
 * token, blocking until each request completes. The endpoint URL is built from the domain and
 * version given at construction. One HttpClient with a 30-second timeout serves every call.
 */
using CALDATO.Mobile.App.Models;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace CALDATO.Mobile.App.Services
{
    public class GerenciaTokenService
    {
        private readonly string dominioTerminalMobile;
        private readonly string versaoMobile;
        private HttpClient httpClient;

        public GerenciaTokenService(string dominioTerminalMobile, string versaoMobile)
        {
            this.dominioTerminalMobile = dominioTerminalMobile;
            this.versaoMobile = versaoMobile;

            httpClient = new HttpClient();
            httpClient.Timeout = new TimeSpan(0, 0, 30);
        }

        private string UrlGerenciamentoToken => $"{dominioTerminalMobile}/mobile/gerencia_token.{versaoMobile}";

        public void RegistrarToken(int codigoUsuario, DeviceType deviceType, string token, string lastToken)
        {
            var parametros = new Dictionary<string, string>();
            // A tipo of 1 registers the token, and a null token or last token is sent as an empty
            // field.
            parametros.Add("tipo", "1");
            parametros.Add("codigoUsuario", $"{codigoUsuario}");
            parametros.Add("deviceType", $"{(int)deviceType}");
            parametros.Add("token", token ?? "");
            parametros.Add("lastToken", lastToken ?? "");

            try
            {
                var conteudo = new FormUrlEncodedContent(parametros);
                // Any failure, including a timeout, is swallowed, so the caller gets no signal
                // about whether the server recorded the token.
                httpClient.PostAsync(UrlGerenciamentoToken, conteudo).Wait();
            }
            catch (Exception)
            {

            }
        }

        public void DesregistrarToken(string token)
        {
            var parametros = new Dictionary<string, string>();
            // A tipo of 0 unregisters the token and sends only the token.
            parametros.Add("tipo", "0");
            parametros.Add("token", token ?? "");

            try
            {
                var conteudo = new FormUrlEncodedContent(parametros);
                httpClient.PostAsync(UrlGerenciamentoToken, conteudo).Wait();
            }
            catch (Exception)
            {
            }
        }
    }
}
