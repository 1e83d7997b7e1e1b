using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using CALDATO.Mobile.App.Droid;
using CALDATO.Mobile.App.Helpers;
using CALDATO.Mobile.App.Infraestructure;
using Android.App;
using Android.Graphics.Drawables;
using Microsoft.AppCenter;
using Plugin.Connectivity;
using Plugin.Settings;
using Xunit;
using static Phone;
using AndroidColor = Android.Graphics.Color;

public class AppTests
{
    [Fact]
    public void StartOpensThePageThatTheConnectionAndTheSavedLibraryCallFor()
    {
        // Airplane mode must be reset in finally, or every later Start in the process would land
        // on the no-connection page.
        CrossConnectivity.Current.AirplaneMode = true;
        try
        {
            Start();
            Shows("== FalhaConexaoPage ==\n[image 70 bytes]\nSem conexão com a internet.\n[button] Tentar novamente");
        }
        finally
        {
            CrossConnectivity.Current.AirplaneMode = false;
        }

        // With the connection up but the service down, the failure page shows the server message
        // instead.
        WhileServerDown(() =>
        {
            Start();
            Shows("Não foi possível se conectar ao servidor.\nVerifique sua conexão com a internet.\n[button]");
        });

        // With the server up and no library saved on this new device, the institution search
        // opens.
        Start();
        Shows("== InstituicaoPage ==\n[text] (Digite ao menos 3 caracteres)");

        StartCatalogue();

        // With library 3 saved, the launch also ends on the server failure page, as it does with
        // 99 below.
        Start(() => Settings.NumeroSerie = 3);
        Shows("== FalhaConexaoPage ==\n[image 70 bytes]\nNão foi possível se conectar ao servidor.\n[button]");

        // A library that the service no longer knows: it answers 404.
        Start(() => Settings.NumeroSerie = 99);
        Shows("== FalhaConexaoPage ==\n[image 70 bytes]\nNão foi possível se conectar ao servidor.\n[button]");
    }

    [Fact]
    public async Task AppCenterStartsAndTheInstallIdIsTheDeviceToken()
    {
        Start();
        Printed("[appcenter] Start: Push, Analytics, Crashes");
        // On a new device, the AppCenter install id becomes the device token.
        var installId = (await AppCenter.GetInstallIdAsync()).ToString();
        Assert.Equal(installId, Settings.DeviceToken);

        // A relaunch on the same device folder keeps the token and leaves LastDeviceToken empty.
        Start(newDevice: false);
        Assert.Equal((installId, ""), (Settings.DeviceToken, Settings.LastDeviceToken));

        // Deleting the stored AppCenter data gives a new install id on the next launch, and the
        // old token moves into LastDeviceToken.
        File.Delete(Path.Combine(DeviceStore.Folder, "appcenter.json"));
        Start(newDevice: false);
        Assert.NotEqual(installId, Settings.DeviceToken);
        Assert.Equal(installId, Settings.LastDeviceToken);
    }

    [Fact]
    public void RetryOpensTheSearchPageOrTheCatalogueOnceTheServiceAnswers()
    {
        WhileServerDown(() =>
        {
            Start();
            // Airplane mode goes on after the launch, so the retry click is what meets the missing
            // connection: it prints Conectando... and then shows the no-connection message.
            CrossConnectivity.Current.AirplaneMode = true;
            try
            {
                Command("click");
                Printed("Conectando...");
                Shows("Sem conexão com a internet.\n[button] Tentar novamente");
            }
            finally
            {
                CrossConnectivity.Current.AirplaneMode = false;
            }
        });
        // Once the server is back and the connection restored, retry opens the institution search,
        // since no library is saved.
        Command("click");
        Shows("== InstituicaoPage ==");

        // The same retry with library 1 saved opens its catalogue, whose first load adds
        // build_app=2 to the portal address.
        WhileServerDown(() => Start(() => Settings.NumeroSerie = 1));
        Command("click");
        ShowsPage(Busca + "&build_app=2");

        // The service answers, but its call for the library's terminal fails on the network.
        var falha = new HttpListener();
        falha.Prefixes.Add(Endereco + "api/biblioteca/");
        falha.Start();
        _ = Task.Run(async () =>
        {
            while (falha.IsListening)
            {
                // The connection drops after one byte of the ten announced.
                var resposta = (await falha.GetContextAsync()).Response;
                resposta.ContentLength64 = 10;
                resposta.OutputStream.Write(new byte[1]);
                resposta.Abort();
            }
        });
        try
        {
            Start(() => Settings.NumeroSerie = 1);
            Shows("Verifique sua conexão com a internet.\n[button] Tentar novamente");
            // Retrying while the lookup still fails shows the same message again.
            Command("click");
            Printed("Conectando...");
            Shows("Verifique sua conexão com a internet.\n[button] Tentar novamente");
        }
        finally
        {
            falha.Close();
        }
        Command("click");
        ShowsPage(Busca + "&build_app=2");
    }

    [Fact]
    public void RetryAfterChoosingAnUnreachablePortalShowsTheMessageAgain()
    {
        Start();
        Command("type campus");
        // The campus library's portal can't be reached, so confirming the choice ends on the
        // failure page, and retry shows the server message again instead of opening the catalogue.
        Command("tap 1");
        Command("ok");
        Shows("== FalhaConexaoPage ==");
        Command("click");
        Printed("Conectando...");
        Shows("== FalhaConexaoPage ==\n[image 70 bytes]\nNão foi possível se conectar ao servidor.\n[button]");
    }

    [Fact]
    public void APushNotificationShowsItsDialogAfterARelaunchToo()
    {
        Start();
        // The second launch reuses the device folder, so the push arrives at a relaunched app.
        Start(newDevice: false);
        Command("push Aviso | Livro disponível");
        Shows("[dialog] Aviso\nLivro disponível\n[ok: OK]");
        Command("ok");
        Assert.DoesNotContain("[dialog]", Screen);
    }

    [Fact]
    public void TheSearchFieldIsWhiteRoundedWithAGrayHint()
    {
        Start();
        // The search field is found through the page's StackLayout, and its Android control
        // through the renderer that DeviceConsole created for it.
        var pagina = (Xamarin.Forms.ContentPage)Xamarin.Forms.Application.Current.MainPage;
        var campo = ((Xamarin.Forms.StackLayout)pagina.Content).Children.OfType<CustomEntry>().Single();
        var control = ((CustomEntryRenderer)DeviceConsole.RendererOf(campo)).Control;

        var fundo = Assert.IsType<GradientDrawable>(control.Background);
        // A GradientDrawable background with corner radius 15 and a white fill gives the rounded
        // white field.
        Assert.Equal((15f, AndroidColor.White.ToArgb()), (fundo.CornerRadius, fundo.Color));
        Assert.Equal(AndroidColor.Gray.ToArgb(), control.HintTextColors.DefaultColor);
    }
}
