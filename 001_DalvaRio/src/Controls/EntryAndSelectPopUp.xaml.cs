/*
 * Collects a description for one of a supplied list of person attachments in a popup, then hands
 * the result back through MessagingCenter. The constructor fills a picker with the attachments'
 * names; Ok looks the chosen name up again in ItemList, copies the entry text into that
 * attachment's Description, and sends it. Invalid input instead colours the related labels red.
 * Destroy unhooks the tap handlers.
 */
using DalvaRio.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using Rg.Plugins.Popup.Pages;
using DalvaRio.ViewModels;
using Prism.Navigation;
using Rg.Plugins.Popup.Services;
using System.ComponentModel;

namespace DalvaRio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EntryAndSelectPopUp : PopupPage, IDestructible
    {
        public ObservableCollection<PersonAttachment> ItemList { get; set; }
        public ObservableCollection<string> NameList { get; set; }
        /// <summary>
        /// Chooses the message name Ok sends: 1 and 2 each map to a name, and any other value sends
        /// nothing.
        /// </summary>
        int _page = -1;
        public EntryAndSelectPopUp(ObservableCollection<PersonAttachment> names, int page)
        {
            InitializeComponent();
            this.BindingContext = this;
            _page = page;
            this.ItemList = new ObservableCollection<PersonAttachment>(names);
            this.NameList = new ObservableCollection<string>();
            // NameList keeps the same order as names, and Ok maps a picked string back to its
            // attachment by Name.
            foreach (PersonAttachment item in names)
            {
                this.NameList.Add(item.Name);
            }
            this.NamePicker.ItemsSource = (System.Collections.IList)this.NameList;
            // Preselects the first name, so names is expected to hold at least one item.
            this.NamePicker.SelectedItem = names.FirstOrDefault().Name;
            this.OnPropertyChanged(null);

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            this.DescriptionEntry.Focus();

        }

        void Cancel_Tapped(System.Object sender, System.EventArgs e)
        {
            PopupNavigation.Instance.PopAsync();
        }

        void Handle_Tapped(System.Object sender, System.EventArgs e)
        {
            this.NamePicker.Focus();
        }


        void Ok_Tapped(System.Object sender, System.EventArgs e)
        {
            PersonAttachment HelperPersonAttachment = null;
            // The loop does not stop at a match, so with duplicate names the last matching
            // attachment is used.
            foreach (var person in ItemList)
            {
                if (person.Name == (string)this.NamePicker.SelectedItem)
                {
                    HelperPersonAttachment = person;
                }
            }

            // IsNullOrWhiteSpace already covers null and empty, so the description must contain
            // some non-space character.
            if (HelperPersonAttachment != null && !string.IsNullOrEmpty(this.DescriptionEntry.Text) && !string.IsNullOrWhiteSpace(this.DescriptionEntry.Text))
            {
                PersonAttachment personAttachment = HelperPersonAttachment;
                personAttachment.Description = this.DescriptionEntry.Text;
                    // The popup stays open after sending, and the matched attachment's Description
                    // has already been overwritten.
                    if (_page == 1)
                {
                    MessagingCenter.Send(personAttachment, "ReturningDescriptionAndName");
                }
                else if (_page == 2)
                {
                    MessagingCenter.Send(personAttachment, "ReturningDescriptionAndName2");
                }
            }
            else if (HelperPersonAttachment == null && string.IsNullOrEmpty(this.DescriptionEntry.Text) && string.IsNullOrWhiteSpace(this.DescriptionEntry.Text))
            {
                // Neither a person nor a description was found, so both labels turn red.
                attachementDescription.TextColor = Color.Red;
                personAssociated.TextColor = Color.Red;
            }
            else if (string.IsNullOrEmpty(this.DescriptionEntry.Text) && string.IsNullOrWhiteSpace(this.DescriptionEntry.Text))
            {
                attachementDescription.TextColor = Color.Red;
                if (HelperPersonAttachment != null)
                    personAssociated.TextColor = Color.Gray;
            }
            else if (HelperPersonAttachment == null)
            {
                personAssociated.TextColor = Color.Red;
                if (!string.IsNullOrEmpty(this.DescriptionEntry.Text) && !string.IsNullOrWhiteSpace(this.DescriptionEntry.Text))
                {
                    attachementDescription.TextColor = Color.Gray;
                }
            }
        }

        /// <summary>
        /// Called through IDestructible to remove the handlers from the three tap recognizers.
        /// </summary>
        public void Destroy()
        {
            _tapped.Tapped -= Cancel_Tapped;
            _tappedHandle.Tapped -= Handle_Tapped;
            _tappedOk.Tapped -= Ok_Tapped;
        }
    }
}
