/*
 * Keeps the signed-in user in the app's default shared preferences under four fixed keys. It is
 * registered as the Android implementation of IDadosDevice for the shared code's dependency
 * lookup. Saving writes all four values, reading rebuilds a Usuario through UsuarioMapeador, and
 * removal deletes the same four keys.
 */
using Android.Preferences;
using Android.App;
using Android.Content;
using CALDATO.Mobile.App.Models;
using CALDATO.Mobile.App.Infraestructure;
using CALDATO.Mobile.App.Mapeadores;

[assembly: Xamarin.Forms.Dependency(typeof(CALDATO.Mobile.App.Droid.DadosDevice_Android))]

namespace CALDATO.Mobile.App.Droid
{
    public class DadosDevice_Android : IDadosDevice
    {
        public void GravarAppUsuario(Usuario usuario)
        {
            ISharedPreferencesEditor sharedPreferencesEditor =
                PreferenceManager.GetDefaultSharedPreferences(Application.Context).Edit();

            sharedPreferencesEditor.PutInt("CodigoUsuario", usuario.Codigo);
            sharedPreferencesEditor.PutString("IdentificacaoUsuario", usuario.Identificacao);
            sharedPreferencesEditor.PutString("SenhaUsuario", usuario.Senha);
            sharedPreferencesEditor.PutInt("Externo", usuario.Externo);
            // Apply updates the in-memory preferences at once and writes to disk in the
            // background, so a later GetAppUsuario already sees the new values.
            sharedPreferencesEditor.Apply();
        }

        public Usuario GetAppUsuario()
        {
            ISharedPreferences preferences =
                PreferenceManager.GetDefaultSharedPreferences(Application.Context);

            UsuarioMapeador mapUsuario = new UsuarioMapeador();
            // When nothing is stored, the mapper receives 0, two empty strings and 0, not null.
            return mapUsuario.Map(
                preferences.GetInt("CodigoUsuario", default(int)),
                preferences.GetString("IdentificacaoUsuario", string.Empty),
                preferences.GetString("SenhaUsuario", string.Empty),
                preferences.GetInt("Externo", default(int)));
        }

        /// <summary>
        /// The keys must match those written in GravarAppUsuario, or stale values stay behind.
        /// </summary>
        public void RemoveAppUsuario()
        {
            ISharedPreferencesEditor sharedPreferencesEditor =
                PreferenceManager.GetDefaultSharedPreferences(Application.Context).Edit();

            sharedPreferencesEditor.Remove("CodigoUsuario");
            sharedPreferencesEditor.Remove("IdentificacaoUsuario");
            sharedPreferencesEditor.Remove("SenhaUsuario");
            sharedPreferencesEditor.Remove("Externo");
            sharedPreferencesEditor.Apply();
        }
    }
}
