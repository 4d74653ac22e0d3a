/*
 * Runs a search on the bound partners view model when the entry's text is completed, and moves
 * focus to the entry when an "EntryFocused" message arrives. Destroy detaches both.
 */
using System;
using DalvaRio.ViewModels;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PartnersHeader : ContentView, IDestructible
    {
        public PartnersHeader()
        {
            InitializeComponent();

            MessagingCenter.Subscribe<string>(this, "EntryFocused", sender =>
            {
                EntryName.Focus();
            });
        }

       
        void Handle_Completed(object sender, EventArgs e)
        {
            // Only text of three or more characters searches: "ab" is ignored, "abc" is searched.
            if (!string.IsNullOrEmpty((sender as Entry).Text) && (sender as Entry).Text.Length >= 3)
            {
                var viewmodel = BindingContext as PartnersListingPageViewModel;
                // With any other binding context, nothing happens.
                if (viewmodel != null)
                {
                    viewmodel.SearchingByWord((sender as Entry).Text);
                }
            }

        }


        public void Destroy()
        {
            EntryName.Completed -= Handle_Completed;
            MessagingCenter.Unsubscribe<string>(this, "EntryFocused");
        }
    }
}
