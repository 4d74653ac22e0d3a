/*
 * Shows a popup page listing ModalItems under a title and broadcasts the tapped item through
 * MessagingCenter, choosing the message name from the item's Type. The page is its own binding
 * context, Cancel closes the popup, and Destroy detaches the tap handlers.
 */
using DalvaRio.Models;
using DalvaRio.Service;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUps : Rg.Plugins.Popup.Pages.PopupPage, Prism.Navigation.IDestructible
    {
        public ObservableCollection<ModalItems> GenericList
        {
            get; set;
        }

        public string ListTitle
        {
            get; set;
        }

        public Thickness PageThickness
        {
            get;set;
        }
        public Thickness LandscapeThickness
        {
            get; set;
        }
        public PopUps(ObservableCollection<ModalItems> ts, string title)
        {
            InitializeComponent();

            BindingContext = this;

            GenericList = ts;
            ListTitle = title;
            // Passing null signals that every property changed, so bindings pick up the list and
            // title assigned after BindingContext was set.
            OnPropertyChanged(null);
        }

        void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e != null)
            {
                ((ListView)sender).SelectedItem = (ModalItems)null;
                var item = e.Item as ModalItems;
                // Type 0 sends "ModalItemSelected" and type 1 sends "TypeExamSelected"; any other
                // value sends nothing.
                if (item.Type == 0)
                {
                    MessagingCenter.Send<ModalItems>(item, "ModalItemSelected");
                }
                if (item.Type == 1)
                {
                    MessagingCenter.Send<ModalItems>(item, "TypeExamSelected");
                }
            }
        }

        void Cancel_Tapped(object sender, EventArgs e)
        {
            // Pops the topmost popup with animation.
            PopupNavigation.Instance.PopAsync(true);
        }
        public void Destroy()
        {
            // Prism calls Destroy through IDestructible, so unhooking here releases the handlers'
            // references to this page.
            _cancelTapped.Tapped -= Cancel_Tapped;
            _listView.ItemTapped -= Handle_ItemTapped;
        }
    }
}
