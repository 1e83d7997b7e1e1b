/*
 * An Entry subclass with no added behaviour, used as the library search box.
 */
using Xamarin.Forms;

namespace CALDATO.Mobile.App.Infraestructure
{
    public class CustomEntry : Entry
    {        
        public CustomEntry()
        {
        }
    }
}
