/*
 * Enumerations for device platform and a byte-backed four-value connection status.
 */
namespace CALDATO.Mobile.App.Models
{
    public enum DeviceType { Android, iOS }

    public enum StatusConexao : byte
    {
        ConectadoComSucesso,
        SemConexaoInternet,
        ServicoIndisponivel,
        TerminalMobileInacessivel
    }
}
