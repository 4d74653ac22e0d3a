/*
 * Code-behind for a search page: selecting a list item asks the bound SearchPageViewModel to open
 * the clinic page, and Prism's destroy callback detaches the page's list and entry handlers.
 */
using DalvaRio.Controls;
using DalvaRio.ViewModels;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchPage : ContentPage, IDestructible
    {
        public SearchPage()
        {
            InitializeComponent();
        }

        public void ListView_Item_Selected(object sender, SelectedItemChangedEventArgs e)
        {
            // The as-cast yields null when no binding context is set or it is another type, so the
            // selection is then ignored.
            SearchPageViewModel searchPageViewModel = base.BindingContext as SearchPageViewModel;

            if (searchPageViewModel != null)
            {
                searchPageViewModel.GoClinicPage();
            }

        }

        private void OnTextSearchChanged(object sender, TextChangedEventArgs e)
        {
            String text = string.Empty;
            if (SearchEntry.Text != null)
                text = SearchEntry.Text;
        }

        public void Destroy()
        {
            // Unsubscribing here keeps the list and entry from calling into this page once Prism
            // has destroyed it.
            listView.ItemSelected -= ListView_Item_Selected;
            SearchEntry.TextChanged -= OnTextSearchChanged;
        }
    }
}
