/*
 * Holds the domain and version returned by the service and builds the mobile search URL from them.
 */
namespace CALDATO.Mobile.App.Models
{
    public class TerminalBiblioteca
    {
        private readonly string formatoUrlMobile = "{0}/mobile/busca.{1}?acesso=app";

        public string VersaoMobile { get; set; }
        public string Dominio { get; set; }
        public string Url
        {
            // Dominio D and VersaoMobile V give D/mobile/busca.V?acesso=app.
            get => string.Format(formatoUrlMobile, Dominio, VersaoMobile);
        }
    }
}
