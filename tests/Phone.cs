using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using Android.App;
using CALDATO.Mobile.App.Droid;
using CALDATO.Mobile.App.Helpers;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The device as the launcher starts it, with the servers' stand-in in this process.
/// </summary>
static class Phone
{
    public const string Endereco = "http://localhost:5081/";
    private static readonly StringWriter output = new StringWriter();
    private static HttpListener server;

    static Phone()
    {
        Environment.SetEnvironmentVariable("CALDATO_URL_WEBSERVICE", Endereco + "api");
        Console.SetOut(output);
        ServerUp();
    }

    public static string Screen => DeviceConsole.Screen;

    public static string Output
    {
        get { lock (Console.Out) return output.ToString(); }
    }

    /// <summary>
    /// The catalogue page of library 1, as the portal's links give it.
    /// </summary>
    public static string Busca => Endereco + "portal/1/mobile/busca.3?acesso=app";

    public static void ServerUp() => server ??= Servidor.Iniciar(Endereco);

    /// <summary>
    /// Takes the steps with the server stopped, and starts it again after them.
    /// </summary>
    public static void WhileServerDown(Action steps)
    {
        server.Close();
        server = null;
        try
        {
            steps();
        }
        finally
        {
            ServerUp();
        }
    }

    /// <summary>
    /// Launches MainActivity, on a new device unless told otherwise, after prepare has saved what
    /// the device should hold.
    /// </summary>
    public static void Start(Action prepare = null, bool newDevice = true)
    {
        if (newDevice)
        {
            Environment.SetEnvironmentVariable("CALDATO_DEVICE_DIR", Directory.CreateTempSubdirectory("caldato").FullName);
        }
        prepare?.Invoke();
        lock (Console.Out) output.GetStringBuilder().Clear();
        DeviceConsole.Start(new MainActivity());
    }

    /// <summary>
    /// Starts with library 1 saved and waits for its catalogue.
    /// </summary>
    public static void StartCatalogue(Action prepare = null)
    {
        Start(() =>
        {
            Settings.NumeroSerie = 1;
            prepare?.Invoke();
        });
        ShowsPage(Busca + "&build_app=2");
    }

    public static void Command(string line) => DeviceConsole.Command(line);

    public static void Shows(string text) => WaitFor(() => Screen?.Contains(text) == true, text);

    /// <summary>
    /// Waits until the web view has loaded the address.
    /// </summary>
    public static void ShowsPage(string address) => Shows("[web] " + address + "\n");

    public static void Printed(string text) => WaitFor(() => Output.Contains(text), text);

    private static void WaitFor(Func<bool> condition, string text)
    {
        var clock = Stopwatch.StartNew();
        while (!condition())
        {
            Assert.True(clock.Elapsed.TotalSeconds < 15, $"Never came: {text}\nScreen:\n{Screen}\nOutput:\n{Output}");
            Thread.Sleep(20);
        }
    }
}
