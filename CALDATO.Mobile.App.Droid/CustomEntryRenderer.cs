/*
 * Styles each CustomEntry on Android with a white rounded background and gray placeholder text.
 * The export attribute links the shared CustomEntry type to this renderer, and the styling runs
 * when the element changes and the native view exists.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Widget;
using Android.Content.Res;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(CALDATO.Mobile.App.Infraestructure.CustomEntry), typeof(CALDATO.Mobile.App.Droid.CustomEntryRenderer))]

namespace CALDATO.Mobile.App.Droid
{
    public class CustomEntryRenderer : Xamarin.Forms.Platform.Android.EntryRenderer
    {
        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.Entry> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                GradientDrawable gradientBorder = new GradientDrawable();
                // The radius is in raw pixels, so the corners look smaller on denser screens.
                gradientBorder.SetCornerRadius(15);
                gradientBorder.SetColor(Color.White.ToArgb());
                Control.SetBackground(gradientBorder);
                Control.SetHintTextColor(ColorStateList.ValueOf(Color.Gray));
            }
        }
    }
}
