// The ids that aapt gives the resources in Resources/ (aapt package -m with
// Properties/AndroidManifest.xml), kept as a Xamarin.Android project keeps them.
namespace CALDATO.Mobile.App.Droid
{
    public partial class Resource
    {
        public partial class Mipmap
        {
            public const int icone92 = 0x7f020000;
        }
    }
}
