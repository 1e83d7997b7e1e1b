/*
 * Tests the institution search and the choice of a library. Three or more characters list the
 * matching libraries, while fewer characters, or a search the service can't answer, leave the list
 * empty. Choosing a library asks for confirmation before saving it.
 */
using CALDATO.Mobile.App.Helpers;
using Xunit;
using static Phone;

public class LibraryTests
{
    [Fact]
    public void ThreeCharactersListTheMatchingLibrariesAndFewerEmptyTheList()
    {
        Start();
        Command("type bib");
        // Centro de Documentação doesn't contain bib, so only three libraries match, and the
        // campus one has no logo.
        Shows("[text] bib\n1. [image 70 bytes] Biblioteca Central\n2. [image 70 bytes] Biblioteca Municipal\n3. [no image] Biblioteca do Campus");
        Assert.DoesNotContain("Centro de Documentação", Screen);

        WhileServerDown(() =>
        {
            Command("type bibl");
            Assert.DoesNotContain("1.", Screen);
        });

        Command("type bi");
        Assert.DoesNotContain("1.", Screen);
    }

    [Fact]
    public void ChoosingALibraryAsksThenOpensItsCatalogueOrStays()
    {
        Start();
        Command("type central");
        Command("tap 1");
        Shows("[dialog] Identificação\nDeseja efetuar login na biblioteca Biblioteca Central?\n[ok: Ok] [cancel: Cancelar]");
        Command("cancel");
        Assert.StartsWith("== InstituicaoPage ==", Screen);
        Assert.DoesNotContain("[dialog]", Screen);
        // Cancel saves nothing, so NumeroSerie stays 0.
        Assert.Equal(0, Settings.NumeroSerie);

        Command("tap 1");
        Command("ok");
        ShowsPage(Busca + "&build_app=2");
        Assert.Equal(1, Settings.NumeroSerie);
    }
}
