/*
 * Platform storage for the signed-in user: save, read and remove.
 */
using CALDATO.Mobile.App.Models;

namespace CALDATO.Mobile.App.Infraestructure
{
    public interface IDadosDevice
    {
        void GravarAppUsuario(Usuario usuario);

        Usuario GetAppUsuario();

        void RemoveAppUsuario();
    }
}
