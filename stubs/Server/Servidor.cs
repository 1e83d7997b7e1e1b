// Stand-in for the central service (under /api) and the libraries' portals (under
// /portal/{numeroSerie}), which can't be had here: it serves the libraries of bibliotecas.json,
// and keeps and prints the push token registrations that the portals receive.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

public static class Servidor
{
    public class Leitor { public int Codigo { get; set; } public string Identificacao { get; set; } public string Senha { get; set; } }
    public class Arquivo { public int Codigo { get; set; } public string Nome { get; set; } public string Conteudo { get; set; } }

    public class Biblioteca
    {
        public short NumeroSerie { get; set; }
        public string Nome { get; set; }
        public string LogoMiniatura { get; set; }
        public string VersaoMobile { get; set; }
        // A portal of its own elsewhere; by default the portal is on this server.
        public string Dominio { get; set; }
        public Leitor Leitor { get; set; }
        public Arquivo[] Arquivos { get; set; }
    }

    /// <summary>
    /// The registrations the portals keep: token → user code.
    /// </summary>
    public static readonly ConcurrentDictionary<string, string> Registros = new ConcurrentDictionary<string, string>();

    /// <summary>
    /// Serves at the address, such as http://localhost:5080/, until the listener is stopped.
    /// </summary>
    public static HttpListener Iniciar(string endereco)
    {
        var bibliotecas = JsonSerializer.Deserialize<Biblioteca[]>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "bibliotecas.json")));
        foreach (var biblioteca in bibliotecas)
        {
            biblioteca.Dominio ??= $"{endereco}portal/{biblioteca.NumeroSerie}";
        }

        var listener = new HttpListener();
        listener.Prefixes.Add(endereco);
        listener.Start();
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var contexto = await listener.GetContextAsync();
                _ = Task.Run(() => Responder(contexto, bibliotecas));
            }
        });
        return listener;
    }

    private static void Responder(HttpListenerContext contexto, Biblioteca[] bibliotecas)
    {
        var pedido = contexto.Request;
        var partes = pedido.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
        var status = 200;
        var tipo = "text/plain; charset=utf-8";
        string corpo;

        if (partes[0] == "api" && partes.Length == 2 && partes[1] == "versao")
        {
            corpo = "1.0";
        }
        else if (partes[0] == "api" && partes.Length == 3 && partes[1] == "bibliotecas")
        {
            tipo = "application/json";
            corpo = JsonSerializer.Serialize(bibliotecas
                .Where(b => b.Nome.Contains(partes[2], StringComparison.OrdinalIgnoreCase))
                .Select(b => new { b.NumeroSerie, b.Nome, b.LogoMiniatura }));
        }
        else if (partes[0] == "api" && partes.Length == 3 && partes[1] == "biblioteca" && Achar(bibliotecas, partes[2]) is Biblioteca terminal)
        {
            tipo = "application/json";
            corpo = JsonSerializer.Serialize(new { terminal.Dominio, terminal.VersaoMobile });
        }
        else if (partes[0] == "portal" && partes.Length > 2 && Achar(bibliotecas, partes[1]) is Biblioteca biblioteca)
        {
            corpo = Portal(biblioteca, partes.Last(), pedido, ref tipo, ref status);
        }
        else
        {
            status = 404;
            corpo = "Não encontrado.";
        }

        var bytes = Encoding.UTF8.GetBytes(corpo);
        contexto.Response.StatusCode = status;
        contexto.Response.ContentType = tipo;
        contexto.Response.OutputStream.Write(bytes, 0, bytes.Length);
        contexto.Response.Close();
    }

    private static Biblioteca Achar(Biblioteca[] bibliotecas, string numeroSerie) =>
        bibliotecas.FirstOrDefault(b => b.NumeroSerie.ToString() == numeroSerie);

    private static string Portal(Biblioteca biblioteca, string pagina, HttpListenerRequest pedido, ref string tipo, ref int status)
    {
        var codigo = pedido.QueryString["codigo"];
        var arquivo = biblioteca.Arquivos.FirstOrDefault(a => a.Codigo.ToString() == codigo);

        if (pagina.StartsWith("gerencia_token.") && pedido.HttpMethod == "POST")
        {
            var formulario = System.Web.HttpUtility.ParseQueryString(new StreamReader(pedido.InputStream).ReadToEnd());
            var token = formulario["token"];
            if (formulario["tipo"] == "1")
            {
                Registros[token] = formulario["codigoUsuario"];
                Console.WriteLine($"[portal {biblioteca.NumeroSerie}] registrado: usuário {formulario["codigoUsuario"]}, deviceType {formulario["deviceType"]}, token {token}, lastToken {formulario["lastToken"]}");
            }
            else
            {
                Registros.TryRemove(token, out _);
                Console.WriteLine($"[portal {biblioteca.NumeroSerie}] desregistrado: token {token}");
            }
            return "OK";
        }
        if (pagina.StartsWith("nomearquivo.") || pedido.QueryString["downloadApp"] == "1")
        {
            if (arquivo == null)
            {
                status = 404;
                return "Arquivo não encontrado.";
            }
            return pagina.StartsWith("nomearquivo.") ? arquivo.Nome : arquivo.Conteudo;
        }

        // Every other page is the catalogue, with one link of each kind that the app handles.
        var busca = $"{biblioteca.Dominio}/mobile/busca.{biblioteca.VersaoMobile}?acesso=app";
        var leitor = biblioteca.Leitor;
        var dadosUsuario = Convert.ToBase64String(Encoding.UTF8.GetBytes($"{leitor.Identificacao}_sydeza_{leitor.Senha}_sydeza_{leitor.Codigo}"));
        var html = new StringBuilder($"<html><body><h1>{WebUtility.HtmlEncode(biblioteca.Nome)}</h1>\n");
        html.Append($"<a href=\"{busca}&pagina=2\">Próxima página</a>\n");
        html.Append($"<a href=\"{busca}&retorno_login=1&dados_usuario={dadosUsuario}&usuario_externo=0\">Entrar como {leitor.Identificacao}</a>\n");
        html.Append($"<a href=\"{busca}&retorno_login=0\">Sair</a>\n");
        html.Append($"<a href=\"{busca}&VisualizarPDF=1\">Ver em PDF</a>\n");
        html.Append($"<a href=\"{busca}&AbreExternamente=1\">Abrir no navegador</a>\n");
        foreach (var a in biblioteca.Arquivos)
        {
            html.Append($"<a href=\"{biblioteca.Dominio}/mobile/arquivo.{biblioteca.VersaoMobile}?acesso=app&downloadApp=1&codigo={a.Codigo}\">{a.Nome}</a>\n");
        }
        html.Append("<a href=\"http://barcodescanner\">Ler código de barras</a>\n<a href=\"http://example.org/\">Site externo</a>\n</body></html>");
        tipo = "text/html; charset=utf-8";
        return html.ToString();
    }
}
