/*
 * Shows a popup for a phone number split into a two-character area code field and a ten-character
 * number field. Both text-changed handlers apply the same length check, enabling the save button
 * only when both fields have exactly those lengths. Saving joins the two texts, runs them through
 * StringFunctions.EntryNumberOnly and hands the result to PhoneEntry.Save. Exit pops the current
 * popup, and Destroy detaches all four event handlers.
 */
using System;
using System.Net.Http;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

using DalvaRio.Utils;
using DalvaRio.Service;

using Acr.UserDialogs;


namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhoneEntryPopUp : PopupPage, IDestructible
    {
        public PhoneEntryPopUp()
        {

            InitializeComponent();
        }

        /// <summary>
        /// Either field's edit re-checks both fields, because each handler tests the pair. For
        /// example, "21" with ten characters enables save, while nine characters disables it;
        /// lengths count characters of any kind.
        /// </summary>
        public void DddTextChanged(object sender, TextChangedEventArgs e)
        {
            // An empty or null field disables save before any Length is read.
            if(!String.IsNullOrEmpty(this.ddd.Text) && !String.IsNullOrEmpty(this.number.Text))
            {
                if(this.ddd.Text.Length == 2 && this.number.Text.Length == 10)
                {
                    this.savebuttom.IsEnabled = true;
                }
                else
                {
                    this.savebuttom.IsEnabled = false;
                }
            }
            else
            {
                this.savebuttom.IsEnabled = false;
            }
            
        }
        public void NumberTextChanged(object sender, TextChangedEventArgs e)
        {
            if(!String.IsNullOrEmpty(this.ddd.Text) && !String.IsNullOrEmpty(this.number.Text))
            {
                if(this.number.Text.Length == 10 && this.ddd.Text.Length == 2)
                {
                    this.savebuttom.IsEnabled = true;
                }
                else
                {
                    this.savebuttom.IsEnabled = false;
                }
            }
            else
            {
                this.savebuttom.IsEnabled = false;
            }
            
        }

        public async void SaveClicked(object sender, EventArgs e)
        {
            // Exceptions from formatting or saving are caught and ignored, and the popup is not
            // closed here.
            try{
                var stringFunctions = new StringFunctions();
                string str = stringFunctions.EntryNumberOnly(this.ddd.Text + this.number.Text);
                await PhoneEntry.Save(str);
            }catch(Exception){

            }
        }

        public async void ExitClicked(object sender, EventArgs e)
        {
            try
            {
                await PopupNavigation.Instance.PopAsync();
            }catch(Exception){

            }
        }
        

        public void Destroy()
        {
            // Removing these handlers stops the controls from calling back into this page after it
            // is destroyed.
            ddd.TextChanged -= DddTextChanged;
            number.TextChanged -= NumberTextChanged;
            savebuttom.Clicked -= SaveClicked;
            exitbuttom.Clicked -= ExitClicked;
        }
    }
}
