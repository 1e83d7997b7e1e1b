using Android.Preferences;
using Android.App;
using Android.Content;
using CALDATO.Mobile.App.Models;
using CALDATO.Mobile.App.Infraestructure;
using CALDATO.Mobile.App.Mapeadores;

[assembly: Xamarin.Forms.Dependency(typeof(CALDATO.Mobile.App.Droid.DadosDevice_Android))]

namespace CALDATO.Mobile.App.Droid
{
    /// <summary>
    /// All keys live in the app's default shared preferences, so save, read and remove must use the
    /// same four key names.
    /// </summary>
    public class DadosDevice_Android : IDadosDevice
    {
        public void GravarAppUsuario(Usuario usuario)
        {
            ISharedPreferencesEditor _sharedPreferencesEditor =
                PreferenceManager.GetDefaultSharedPreferences(Application.Context).Edit();

            _sharedPreferencesEditor.PutInt("CodigoUsuario", usuario.Codigo);
            _sharedPreferencesEditor.PutString("IdentificacaoUsuario", usuario.Identificacao);
            _sharedPreferencesEditor.PutString("SenhaUsuario", usuario.Senha);
            _sharedPreferencesEditor.PutInt("Externo", usuario.Externo);
            // Apply writes to disk in the background, so a read right after this already sees the
            // new values in memory.
            _sharedPreferencesEditor.Apply();
        }

        public Usuario GetAppUsuario()
        {
            ISharedPreferences _preferences =
                PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            Android.Content.ISharedPreferencesEditor _sharedPreferencesEditor = _preferences.Edit();

            UsuarioMapeador mapUsuario = new UsuarioMapeador();
            // With nothing stored, the mapper gets 0 for the numbers and empty strings for the
            // text, never null.
            return mapUsuario.Map(
                _preferences.GetInt("CodigoUsuario", default(int)),
                _preferences.GetString("IdentificacaoUsuario", string.Empty),
                _preferences.GetString("SenhaUsuario", string.Empty),
                _preferences.GetInt("Externo", default(int)));
        }

        public void RemoveAppUsuario()
        {
            ISharedPreferencesEditor _sharedPreferencesEditor =
                PreferenceManager.GetDefaultSharedPreferences(Application.Context).Edit();

            // Remove only the user keys, so other values in the same preferences are kept.
            _sharedPreferencesEditor.Remove("CodigoUsuario");
            _sharedPreferencesEditor.Remove("IdentificacaoUsuario");
            _sharedPreferencesEditor.Remove("SenhaUsuario");
            _sharedPreferencesEditor.Remove("Externo");
            _sharedPreferencesEditor.Apply();
        }
    }
}
