/*
 * Platform service that downloads a URL under a given file name.
 */
namespace CALDATO.Mobile.App.Infraestructure
{
    public interface IDownloadArquivo
    {
        void Download(string url, string nomeArquivo);
    }

}
