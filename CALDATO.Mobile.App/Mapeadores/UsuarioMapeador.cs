/*
 * Builds a Usuario either from separate values or from a query string. In the query string, the
 * dados_usuario field is Base64 UTF-8 text holding the identification, password and person code
 * joined by a separator, and usuario_externo is read from its own field.
 */
using CALDATO.Mobile.App.Models;
using System;
using System.Linq;
using System.Text;

namespace CALDATO.Mobile.App.Mapeadores
{
    public class UsuarioMapeador
    {
        public Usuario Map(int codigo, string identificacao, string senha, int externo)
        {
            // A missing identification or password gives null rather than a partial user.
            if(string.IsNullOrEmpty(identificacao) || string.IsNullOrEmpty(senha))
            {
                return null;
            }

            var usuario = new Usuario { Codigo = codigo, Identificacao = identificacao, Senha = senha, Externo = externo };

            return usuario;
        }


        private const string CHAVE_SEPARACAO = "_sydeza_";
        public Usuario Map(string url)
        {
            string[] parametros = url.Split('&');
            // A missing field decodes to an empty string, which splits into one part, so the
            // method returns null.
            string[] dadosUsuario = DecodeBase64(ObterCampo(parametros, "dados_usuario")).Split(new string[] { CHAVE_SEPARACAO }, StringSplitOptions.None);
            string usuarioExterno = ObterCampo(parametros, "usuario_externo");
            if (dadosUsuario.Length == 3)
            {
                var identificacao = dadosUsuario[0];
                var senha = dadosUsuario[1];
                var pessoa = int.Parse(dadosUsuario[2]);
                // int.Parse throws on a non-numeric value, and a missing usuario_externo gives an
                // empty string, which also throws.
                var externo = int.Parse(usuarioExterno);
                return Map(pessoa, identificacao, senha, externo);
            }

            return null;
        }

        private string ObterCampo(string[] parametros, string campo)
        {
            for (int i = 0; i < parametros.Length; i++)
            {
                // Returns everything after the first equals sign of the first parameter whose text
                // contains the name anywhere.
                if (parametros[i].Contains(campo))
                {
                    int inicio = parametros[i].IndexOf("=") + 1;
                    return parametros[i].Substring(inicio);
                }
            }

            return string.Empty;
        }

        public string DecodeBase64(string param)
        {
            if (!string.IsNullOrEmpty(param))
            {
                byte[] bytes = Convert.FromBase64String(param);
                return Encoding.UTF8.GetString(bytes, 0, bytes.Length);
            }

            return string.Empty;
        }
    }
}
