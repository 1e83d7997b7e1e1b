/*
 * Starts the app as the launcher activity. It initializes Xamarin.Forms, subscribes to App Center
 * push notifications, loads the shared App and then calls Platform.Init. Each received push is
 * shown as a dialog with the notification's title and message, and the subscription is removed in
 * OnDestroy. Permission results are forwarded to the ZXing PermissionsHandler, so barcode scanning
 * can continue after the user answers.
 */
using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using ZXing.Net.Mobile.Forms.Android;
using ZXing.Net.Mobile.Android;
using Microsoft.AppCenter.Push;
using Microsoft.AppCenter;

namespace CALDATO.Mobile.App.Droid
{
    /// <summary>
    /// ConfigurationChanges keeps the activity alive on rotation and screen-size changes instead of
    /// recreating it.
    /// </summary>
    [Activity(MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsApplicationActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Forms.Init must run before LoadApplication creates the App.
            Xamarin.Forms.Forms.Init(this, bundle);

            //App Center
            Push.PushNotificationReceived += Push_PushNotificationReceived;


            //Inicializar Mobile
            LoadApplication(new App());

            Platform.Init();
        }

        protected override void OnDestroy()
        {
            // The push event is static: the handler goes with this activity, whose dialogs it shows.
            Push.PushNotificationReceived -= Push_PushNotificationReceived;
            base.OnDestroy();
        }

        #region App center push

        private void Push_PushNotificationReceived(object sender, PushNotificationReceivedEventArgs e)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(this);
            AlertDialog alert = builder.Create();
            alert.SetIcon(Resource.Mipmap.icone92);
            alert.SetTitle(e.Title);
            alert.SetButton("OK", (c, ev) =>
            {
                alert.Dismiss();
            });
            alert.SetMessage(e.Message);
            alert.Show();
        }


        #endregion

        //QR CODE

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults)
        {
            PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
