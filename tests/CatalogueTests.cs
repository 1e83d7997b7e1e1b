using System;
using System.IO;
using System.Text;
using CALDATO.Mobile.App.Droid;
using CALDATO.Mobile.App.Helpers;
using CALDATO.Mobile.App.Models;
using Plugin.Settings;
using Xunit;
using static Phone;

public class CatalogueTests
{
    /// <summary>
    /// Saves reader 42, not external, as the app's stored user, for tests that need someone signed
    /// in.
    /// </summary>
    private static void GravarLeitor(string identificacao, string senha) =>
        new DadosDevice_Android().GravarAppUsuario(new Usuario { Codigo = 42, Identificacao = identificacao, Senha = senha, Externo = 0 });

    [Fact]
    public void OutsideLinksPdfsAndExternalLinksOpenInTheBrowser()
    {
        StartCatalogue();
        // Each of these opens in the browser while the view keeps the catalogue page loaded.
        foreach (var link in new[] { "http://example.org/", Busca + "&VisualizarPDF=1", Busca + "&AbreExternamente=1" })
        {
            Command("open " + link);
            Printed("[browser] " + link);
        }
        Assert.Contains("[web] " + Busca + "&build_app=2", Screen);

        // A plain next-page link of the same portal loads in the view.
        Command("open " + Busca + "&pagina=2");
        ShowsPage(Busca + "&pagina=2");
    }

    [Fact]
    public void OnlyThePortalsOwnAddressesStayInTheView()
    {
        StartCatalogue();
        var dominio = Endereco + "portal/1";
        // A path, a query or a fragment after the portal address all keep the page in the view.
        foreach (var endereco in new[] { dominio + "/mobile/outra", dominio + "?x=1", dominio + "#topo" })
        {
            Command("open " + endereco);
            ShowsPage(endereco);
        }

        // portal/10 begins with the characters of portal/1 but is another library's portal, so a
        // bare text-prefix check would keep it in the view; it must go to the browser.
        var outraBiblioteca = Endereco + "portal/10/mobile/busca.3?acesso=app";
        Command("open " + outraBiblioteca);
        Printed("[browser] " + outraBiblioteca);
    }

    [Fact]
    public void LoginReturnStoresTheUserAndRegistersTheToken()
    {
        StartCatalogue();
        // The login return packs identification, password and user code, joined by _sydeza_, in
        // Base64; 42 is the code expected in the registration and in the stored user.
        var dados = Convert.ToBase64String(Encoding.UTF8.GetBytes("leitor_sydeza_segredo_sydeza_42"));
        Command($"open {Busca}&retorno_login=1&dados_usuario={dados}&usuario_externo=0");

        Printed($"[portal 1] registrado: usuário 42, deviceType 0, token {Settings.DeviceToken}");
        var usuario = new DadosDevice_Android().GetAppUsuario();
        Assert.Equal((42, "leitor", "segredo", 0), (usuario.Codigo, usuario.Identificacao, usuario.Senha, usuario.Externo));
    }

    [Fact]
    public void LogoutRemovesTheUserAndUnregistersTheToken()
    {
        StartCatalogue(() => GravarLeitor("leitor", "segredo"));
        // The logout return unregisters the token and clears the stored user.
        Command("open " + Busca + "&retorno_login=0");
        Printed("[portal 1] desregistrado: token " + Settings.DeviceToken);
        Assert.Null(new DadosDevice_Android().GetAppUsuario());

        // The user is stored again so the logout page below can be seen to clear it as well, while
        // that page still loads in the view.
        GravarLeitor("leitor", "segredo");
        Command("open " + Endereco + "portal/1/mobile/logout.3");
        ShowsPage(Endereco + "portal/1/mobile/logout.3");
        Assert.Null(new DadosDevice_Android().GetAppUsuario());
    }

    [Fact]
    public void TheFirstPageAndEachResumeSignTheStoredUserInEscaped()
    {
        StartCatalogue(() => GravarLeitor("o'leitor", @"seg\redo"));
        // The quote and the backslash are escaped for the JavaScript string literal: o'leitor
        // becomes o\'leitor and seg\redo becomes seg\\redo.
        Printed(@"[js] autenticarSingleSignon('o\'leitor', 'seg\\redo', ' 0 ')");
        Printed("[portal 1] registrado: usuário 42");

        Command("open " + Busca + "&pagina=2");
        ShowsPage(Busca + "&pagina=2");
        Command("sleep");
        Command("resume");
        // Splitting on the text gives one more piece than it has occurrences, so 2 means one run
        // on the first load and one more by the time of the resume.
        Assert.Equal(2, Output.Split(@"[js] autenticarSingleSignon('o\'leitor', 'seg\\redo', ' 0 ')").Length - 1);
        Assert.Equal(2, Output.Split("[portal 1] registrado: usuário 42, deviceType 0, token " + Settings.DeviceToken).Length - 1);
    }

    [Fact]
    public void ADownloadLandsInDownloadsUnderThePortalsName()
    {
        StartCatalogue();
        // Code 7 is one of library 1's files: the portal gives its name and content, and the file
        // lands in the device folder's Downloads while the view stays on the catalogue.
        Command($"open {Endereco}portal/1/mobile/arquivo.3?acesso=app&downloadApp=1&codigo=7");
        Printed("[notification] Download complete: regulamento.txt");
        Assert.Equal("Regulamento da Biblioteca Central: empréstimos de 14 dias.",
            File.ReadAllText(Path.Combine(DeviceStore.Folder, "Downloads", "regulamento.txt")));
        Assert.Contains("[web] " + Busca + "&build_app=2", Screen);
    }

    [Fact]
    public void AScannedCodeReachesThePageEscaped()
    {
        StartCatalogue();
        Command("open http://barcodescanner");
        Shows("== ZXingScannerPage ==");
        // OK answers the camera permission dialog, which the next test cancels, before the code is
        // scanned.
        Command("ok");
        // The scanned code goes into a JavaScript literal, so its quote and backslash come back
        // escaped.
        Command(@"scan 978'85\1");
        Shows("== GarrozoWebViewPage ==");
        Printed(@"[js] preencherCodigoBarras('978\'85\\1')");
    }

    [Fact]
    public void TheCameraPermissionAnswerReachesZXing()
    {
        StartCatalogue();
        Command("open http://barcodescanner");
        Shows("[dialog] Allow CALDATO to take pictures and record video?");
        // Cancel denies the camera permission, and ZXing is told so.
        Command("cancel");
        Printed("[zxing] android.permission.CAMERA: Denied");
    }

    [Fact]
    public void BackGoesBackInTheWebHistoryFirst()
    {
        StartCatalogue();
        Command("open " + Busca + "&pagina=2");
        ShowsPage(Busca + "&pagina=2");
        // The first back returns to the first catalogue page; only when no web history is left
        // does back leave the app.
        Command("back");
        ShowsPage(Busca + "&build_app=2");
        Command("back");
        Printed("[android] back leaves the app");
    }
}
