/*
 * A plain user record built by UsuarioMapeador from decoded login data.
 */
namespace CALDATO.Mobile.App.Models
{
    public class Usuario
    {
        public int Codigo { get; set; }
        public string Identificacao { get; set; }
        public string Senha { get; set; }
        public int Externo { get; set; }
    }
}
