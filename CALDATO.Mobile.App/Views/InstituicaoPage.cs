/*
 * Lets the user search for a library by name and choose one to connect to. Typing three or more
 * characters queries the service through ConexaoService and shows the results. Tapping a result
 * asks for confirmation, stores its serial number in Settings and calls Conectar. On success, this
 * page's AbrirTerminalMobileEvent handler opens the web view page; on failure, the retry page
 * takes over with the same ConexaoService.
 */
using CALDATO.Mobile.App.Helpers;
using CALDATO.Mobile.App.Infraestructure;
using CALDATO.Mobile.App.Models;
using CALDATO.Mobile.App.Services;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace CALDATO.Mobile.App.Views
{
    public class InstituicaoPage : ContentPage
    {
        /// <summary>
        /// The list is kept so each search can swap in its new result collection.
        /// </summary>
        ListView _listView;
        private readonly ConexaoService _conexaoService;
        Color _azulPadrao;

        public InstituicaoPage(ConexaoService conexaoService)
        {
            _conexaoService = conexaoService;
            var customEntry = CriarFiltroInstituicao();
            var listView = CriarListaBiblioteca();
            var layout = new StackLayout
            {
                BackgroundColor = Color.FromHex("#D3D3D3"),
                Children = { customEntry, listView },
            };

            Content = layout;
        }

        /// <summary>
        /// The collection starts empty and is bound to the list when the list is created; each
        /// search replaces the instance, so the list's ItemsSource is reset as well.
        /// </summary>
        public ObservableCollection<Biblioteca> BibliotecaList { get; set; } = new ObservableCollection<Biblioteca>();

        private Entry CriarFiltroInstituicao()
        {
            var customEntry = new CustomEntry
            {
                Placeholder = AppResource.PlaceholderInstituicao,
                TextColor = Color.Black,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                Margin = new Thickness(20, Device.RuntimePlatform == Device.iOS ? 30 : 10, 20, 0),
                HeightRequest = 50
            };

            // Every text change runs the handler, and a search blocks the UI thread until the HTTP
            // call returns.
            customEntry.TextChanged += EditTextChanged;

            return customEntry;
        }

        private ListView CriarListaBiblioteca()
        {
            var listView = new ListView
            {
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(10, 10),
                ItemsSource = BibliotecaList,
                HasUnevenRows = true,
                SeparatorColor = Color.Transparent,
                ItemTemplate = new DataTemplate(() =>
                {
                    var label = new Label
                    {
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                        TextColor = Color.Black,
                        FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                    };

                    // The label binds by name to Biblioteca.Nome, and the image below binds to
                    // Biblioteca.Image, which decodes the thumbnail.
                    label.SetBinding(Label.TextProperty, new Binding("Nome"));

                    var image = new Image
                    {
                        HorizontalOptions = LayoutOptions.Start,
                        WidthRequest = 60,
                        HeightRequest = 60,
                        Margin = new Thickness(5,0,0,0)                        
                    };

                    image.SetBinding(Image.SourceProperty, new Binding("Image"));

                    var viewCell = new ViewCell();
                    var grid = new Grid
                    {                    
                        BackgroundColor = Color.White,
                        Margin = new Thickness(0, 5, 0, 5)
                     };

                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                    // The fixed 70-unit column holds the 60-unit image plus its 5-unit left
                    // margin, and the name takes the rest of the width.
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 70 });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                    grid.Children.Add(image, 0, 0);
                    grid.Children.Add(label, 1, 0);

                    viewCell.View = grid;

                    return viewCell;
                })
            };

            _listView = listView;
            // ItemTapped fires on every tap, even on an already selected item, so the confirmation
            // appears each time; an item that isn't a Biblioteca arrives as null and is ignored.
            _listView.ItemTapped += (sender, args) => OnSelectionAsync(args.Item as Biblioteca);

            return _listView;
        }

        private void EditTextChanged(object sender, TextChangedEventArgs e)
        {
            // With fewer than three characters, such as "ab", the current list is emptied instead
            // of queried.
            if (e.NewTextValue.Length >= 3)
            {
                // The service returns null on a non-success response or when it can't be reached,
                // so BibliotecaList can become null. The ?. in the else branch allows for that.
                BibliotecaList = _conexaoService.ObterBibliotecas(e.NewTextValue);
                _listView.ItemsSource = BibliotecaList;
            }
            else
            {
                BibliotecaList?.Clear();
            }
        }

        private async void OnSelectionAsync(Biblioteca biblioteca)
        {
            if (biblioteca != null)
            {
                // TextoMensagemAlerta has a {0} placeholder, which is filled with the library
                // name.
                var resultado = await DisplayAlert(AppResource.TituloMensagemAlerta, string.Format(AppResource.TextoMensagemAlerta, biblioteca.Nome), AppResource.BotaoOk, AppResource.BotaoCancelar);

                if (resultado)
                {
                    // The serial number is stored before Conectar because the terminal request
                    // reads it from Settings.
                    Settings.NumeroSerie = biblioteca.NumeroSerie;

                    // Subscribed for this connection alone: the handler removes itself on success,
                    // and is removed below on failure.
                    _conexaoService.AbrirTerminalMobileEvent += AbrirTerminalMobile;
                    // This runs on the UI thread after the alert, so the page waits on the
                    // blocking HTTP calls.
                    var status = _conexaoService.Conectar();

                    if (status != StatusConexao.ConectadoComSucesso)
                    {
                        // On failure the retry page replaces this page and registers its own
                        // handler; this one is removed, so only the retry page reacts later.
                        _conexaoService.AbrirTerminalMobileEvent -= AbrirTerminalMobile;
                        Xamarin.Forms.Application.Current.MainPage = new FalhaConexaoPage(_conexaoService);
                    }
                }
            }
            
        }

        private void AbrirTerminalMobile(string url, string dominio, string versaoMobile)
        {
            // Removing the handler first stops a later Conectar on the shared service, such as one
            // from the retry page, from opening a second web view page through this page.
            _conexaoService.AbrirTerminalMobileEvent -= AbrirTerminalMobile;
            GarrozoWebViewPageFactory.InstanciarMainPage(url, dominio, versaoMobile);
        }
    }
}
