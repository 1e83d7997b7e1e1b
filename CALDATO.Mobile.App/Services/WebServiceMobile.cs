/*
 * Queries the library web service with blocking HTTP GETs. One call fetches the terminal of the
 * library whose serial number is in Settings, and the other fetches the libraries matching a
 * search text. Each call creates its own HttpClient with a 10-second timeout, and a JSON body is
 * deserialised with Json.NET, while a non-success status gives null.
 */
using Newtonsoft.Json;
using CALDATO.Mobile.App.Helpers;
using CALDATO.Mobile.App.Models;
using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using Xamarin.Forms;

namespace CALDATO.Mobile.App.Services
{
    public class WebServiceMobile
    {
        public WebServiceMobile()
        {
        }

        /// <summary>
        /// The CALDATO_URL_WEBSERVICE environment variable can override the base address; it is
        /// read once, when the class is first used.
        /// </summary>
        private static readonly string urlWebService = Environment.GetEnvironmentVariable("CALDATO_URL_WEBSERVICE") ?? "https://adm.library-service.example/api";

        private HttpResponseMessage GetHttpResponseTerminalBiblioteca()
        {
            HttpClient httpClient = new HttpClient();
            var url = $"{urlWebService}/biblioteca/{Settings.NumeroSerie}";
            httpClient.Timeout = new TimeSpan(0, 0, 10);

            // .Result wraps a timeout or network error in an AggregateException, which
            // ConexaoService catches and turns into a failure status or a null list.
            return httpClient.GetAsync(url).Result;
        }

        private HttpResponseMessage GetHttpResponseBibliotecas(string valor)
        {
            HttpClient httpClient = new HttpClient();
            // The search text is escaped so that spaces or slashes stay inside one path segment.
            var url = $"{urlWebService}/bibliotecas/{Uri.EscapeDataString(valor)}";
            httpClient.Timeout = new TimeSpan(0, 0, 10);

            return httpClient.GetAsync(url).Result;
        }

        public TerminalBiblioteca ObterTerminalBiblioteca()
        {
            var response = GetHttpResponseTerminalBiblioteca();
            // A non-success status gives null, as in ObterListaBiblioteca.
            if (!response.IsSuccessStatusCode)
            {
                return null;
            }

            var json = response.Content.ReadAsStringAsync().Result;
            return JsonConvert.DeserializeObject<TerminalBiblioteca>(json);
        }

        public ObservableCollection<Biblioteca> ObterListaBiblioteca(string valor)
        {
            var response = GetHttpResponseBibliotecas(valor);
            if (response.IsSuccessStatusCode)
            {
                var json = response.Content.ReadAsStringAsync().Result;
                return JsonConvert.DeserializeObject<ObservableCollection<Biblioteca>>(json);
            }

            return null;
        }

        public static string Url => string.Format(urlWebService, Settings.NumeroSerie);
    }
}
