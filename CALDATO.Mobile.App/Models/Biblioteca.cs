/*
 * A library entry from the service list; its Image property turns the Base64 thumbnail into an
 * image source for the list cell.
 */
using System;
using System.IO;
using Xamarin.Forms;

namespace CALDATO.Mobile.App.Models
{
    public class Biblioteca
    {
        public short NumeroSerie { get; set; }

        public string Nome { get; set; }

        public string LogoMiniatura { get; set; }

        public ImageSource Image
        {
            get
            {
                if (LogoMiniatura == null)
                {
                    return null;
                }

                // The thumbnail is decoded on each read, and the stream factory returns a fresh
                // MemoryStream over the same bytes each time it is called.
                byte[] imagemFotoBase64 = Convert.FromBase64String(LogoMiniatura);

                return ImageSource.FromStream(() =>
                {
                    return new MemoryStream(imagemFotoBase64);
                });
            }
        }
    }
}
