/*
 * Unit tests of two helpers: UsuarioMapeador, which reads the user out of a login return address,
 * and the app's HttpUtility.ParseQueryString, which reads a Uri's query.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CALDATO.Mobile.App.Infraestructure;
using CALDATO.Mobile.App.Mapeadores;
using Xunit;

public class RuleTests
{
    /// <summary>
    /// Builds a login return address with usuario_externo=1, so Externo comes out as 1.
    /// </summary>
    private static string UrlLogin(string dados) =>
        "http://portal/mobile/busca.3?acesso=app&retorno_login=1&dados_usuario="
        + Convert.ToBase64String(Encoding.UTF8.GetBytes(dados)) + "&usuario_externo=1";

    [Fact]
    public void UsuarioMapeadorTakesTheUserFromALoginUrl()
    {
        var mapeador = new UsuarioMapeador();
        var usuario = mapeador.Map(UrlLogin("leitor_sydeza_segredo_sydeza_42"));
        Assert.Equal((42, "leitor", "segredo", 1), (usuario.Codigo, usuario.Identificacao, usuario.Senha, usuario.Externo));

        // Only two parts, or an empty identification, give null instead of a user.
        Assert.Null(mapeador.Map(UrlLogin("leitor_sydeza_42")));
        Assert.Null(mapeador.Map(UrlLogin("_sydeza_segredo_sydeza_42")));
    }

    [Fact]
    public void ParseQueryStringUnescapesValuesAndDropsPairsWithoutOneEquals()
    {
        // solto has no equals sign and x=1=2 has two, so both pairs are dropped, while a%20b is
        // unescaped to a b.
        var parametros = HttpUtility.ParseQueryString(new Uri("http://portal/a?codigo=12&nome=a%20b&solto&x=1=2"));
        Assert.Equal(new Dictionary<string, string> { ["codigo"] = "12", ["nome"] = "a b" }, parametros);
    }
}
