/*
 * Code-behind for a search page that shows either a professionals list or a clinics list, switched
 * by whether ProfessionalsStack is visible, and drives paged loading through
 * SearchClinicsPageViewModel taken from BindingContext. Search text and the search button reset
 * the active list's page counter to zero and reload it, while scrolling to the last row requests
 * further pages. While the page is on screen, MessagingCenter messages fill the payment and
 * service pickers or trigger a clinic card's tap command. Picker and list selections are handed
 * back to the view model, and Destroy detaches the control event handlers.
 */
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using DalvaRio.Models;
using DalvaRio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchClinicsPage : ContentPage, IDestructible
    {
        /// <summary>
        /// Requires the application's main page to be a NavigationPage, since the cast yields null
        /// otherwise and setting the bar colour would throw.
        /// </summary>
        public SearchClinicsPage()
        {
            InitializeComponent();
            (Application.Current.MainPage as NavigationPage).BarBackgroundColor = Color.FromHex("#1d9fc0");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscriptions are made on each appearance and removed in OnDisappearing, so messages
            // are handled only while the page is visible and handlers don't pile up across
            // repeated appearances.
            MessagingCenter.Subscribe<object>(this, "pikerHealthOperator", (sender) =>
            {
                pickerPayments.Title = "Selecione o método de pagamento";
                // The message payload must be a List<string>; any other sender type makes this
                // cast throw inside the callback.
                pickerPayments.ItemsSource = (List<string>)sender;

                if ((sender as List<string>).Any())
                {
                    // Focus is requested on the main thread and only for a non-empty list, so the
                    // picker opens for the user only when there is something to choose.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        pickerPayments.Focus();
                    });
                }
            });

            MessagingCenter.Subscribe<object>(this, "pikerService", (sender) =>
            {
                pickerServices.Title = "Selecione o tipo de serviço";
                pickerServices.ItemsSource = (List<string>)sender;

                if ((sender as List<string>).Any())
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        pickerServices.Focus();
                    });
                }
            });

            // Payloads that are not a ClinicListItemViewModel are ignored; a matching item runs
            // its TapAtCard command with a null parameter, as if its card had been tapped.
            MessagingCenter.Subscribe<object>(this, "ExecuteItem", (sender) =>
            {
                if (sender != null)
                {
                    ClinicListItemViewModel item = sender as ClinicListItemViewModel;

                    if (item != null)
                    {
                        item.TapAtCard.Execute(null);
                    }
                }
            });
        }

        /// <summary>
        /// Unsubscribing by the same subscriber and message names undoes every subscription made in
        /// OnAppearing.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // unregister the created Subscriber
            MessagingCenter.Unsubscribe<object>(this, "pikerHealthOperator");
            MessagingCenter.Unsubscribe<object>(this, "pikerService");
            MessagingCenter.Unsubscribe<object>(this, "ExecuteItem");
        }

        /// <summary>
        /// Each change resets the visible list's page counter to zero before loading, so a new
        /// query always starts from the first page and passes false as the second argument.
        /// </summary>
        void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (BindingContext is SearchClinicsPageViewModel viewmodel)
            {
                if (!String.IsNullOrEmpty(e.NewTextValue))
                {
                    // Only text longer than three characters triggers a search: typing "abc" loads
                    // nothing, while "abcd" reloads page 0 with that filter.
                    if(e.NewTextValue.Length > 3)
                    {
                        if (ProfessionalsStack.IsVisible)
                        {
                            viewmodel.CurrentPage = 0;
                            viewmodel.LoadDataAsyncProfessional(viewmodel.CurrentPage, false, e.NewTextValue);
                        }
                        else
                        {
                            viewmodel.CurrentPageClinics = 0;
                            viewmodel.LoadDataAsyncClinic(viewmodel.CurrentPageClinics, false, e.NewTextValue);
                        }          
                    }                    
                }
                else
                {
                    // Clearing the box reloads the visible list unfiltered with an empty string,
                    // from page 0.
                    if (ProfessionalsStack.IsVisible)
                    {
                        viewmodel.CurrentPage = 0;
                        viewmodel.LoadDataAsyncProfessional(viewmodel.CurrentPage, false, "");
                    }
                    else
                    {
                        viewmodel.CurrentPageClinics = 0;
                        viewmodel.LoadDataAsyncClinic(viewmodel.CurrentPageClinics, false, "");
                    }                        
                }
            }
        }

        /// <summary>
        /// Applies the same rules as SearchBar_TextChanged but reads the query from
        /// ClinicSearchBar.Text instead of the event's new value.
        /// </summary>
        void Handle_SearchButtonPressed(object sender, EventArgs e)
        {
            if (BindingContext is SearchClinicsPageViewModel viewmodel)
            {
                if (!String.IsNullOrEmpty(ClinicSearchBar.Text))
                {
                    if (ClinicSearchBar.Text.Length > 3)
                    {
                        if (ProfessionalsStack.IsVisible)
                        {
                            viewmodel.CurrentPage = 0;
                            viewmodel.LoadDataAsyncProfessional(viewmodel.CurrentPage, false, ClinicSearchBar.Text);
                        }
                        else
                        {
                            viewmodel.CurrentPageClinics = 0;
                            viewmodel.LoadDataAsyncClinic(viewmodel.CurrentPageClinics, false, ClinicSearchBar.Text);
                        }                       
                    }                   
                }
                else
                {
                    if (ProfessionalsStack.IsVisible)
                    {
                        viewmodel.CurrentPage = 0;
                        viewmodel.LoadDataAsyncProfessional(viewmodel.CurrentPage, false, "");
                    }
                    else
                    {
                        viewmodel.CurrentPageClinics = 0;
                        viewmodel.LoadDataAsyncClinic(viewmodel.CurrentPageClinics, false, "");
                    }                        
                }
            }
        }

        /// <summary>
        /// Paging requests pass true as the second argument, in contrast with the false used by the
        /// search paths that reset to page 0.
        /// </summary>
        async void Handle_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            if (BindingContext is SearchClinicsPageViewModel viewmodel)
            {
                // More pages load only when the last row of the list raising the event comes into
                // view.
                if (viewmodel.HasMorePage && (sender as ListView)?.ItemsSource?.Cast<object>().LastOrDefault() == e.Item)
                {
                    // Text of one to three characters blocks paging entirely, matching the
                    // threshold that search uses.
                    if (!String.IsNullOrEmpty(ClinicSearchBar.Text))
                    {
                        if (ClinicSearchBar.Text.Length > 3)
                        {
                            if (ProfessionalsStack.IsVisible)
                            {
                                // The post-increment passes the current value and then advances
                                // it: with CurrentPage at 0, page 0 is requested and the counter
                                // becomes 1.
                                await viewmodel.LoadDataAsyncProfessional(viewmodel.CurrentPage++, true, ClinicSearchBar.Text);
                            }
                            else
                            {
                                await viewmodel.LoadDataAsyncClinic(viewmodel.CurrentPageClinics++, true, ClinicSearchBar.Text);
                            }
                        }
                    }
                    else
                    {
                        // With an empty query the current page number is passed as it is, without
                        // incrementing the counter.
                        if (ProfessionalsStack.IsVisible)
                        {
                            await viewmodel.LoadDataAsyncProfessional(viewmodel.CurrentPage, true, "");
                        }
                        else
                        {
                            await viewmodel.LoadDataAsyncClinic(viewmodel.CurrentPageClinics, true, "");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Index -1 means no selection, which a picker reports after its ItemsSource is replaced,
        /// so that case and empty entries are skipped before the chosen string reaches the view
        /// model.
        /// </summary>
        void Payments_SelectedIndexChangedAsync(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;

            if (BindingContext is SearchClinicsPageViewModel viewmodel)
            {
                if (selectedIndex != -1 && !String.IsNullOrEmpty((String)picker.ItemsSource[selectedIndex]))
                {
                    viewmodel.GetSelectedHealthOperatorServiceAsync((String)picker.ItemsSource[selectedIndex]);
                }
            }
        }

        /// <summary>
        /// Same guard as the payments picker, but the chosen string goes to
        /// GetSelectedProfessionalServiceAsync.
        /// </summary>
        void Services_SelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;

            if (BindingContext is SearchClinicsPageViewModel viewmodel)
            {
                if (selectedIndex != -1 && !String.IsNullOrEmpty((String)picker.ItemsSource[selectedIndex]))
                {
                    viewmodel.GetSelectedProfessionalServiceAsync((String)picker.ItemsSource[selectedIndex]);
                }
            }
        }

        /// <summary>
        /// After forwarding a ClinicListItemViewModel, the handler clears the list's selection so
        /// the same row can be tapped again; clearing raises this event once more with no selected
        /// item, which the null check skips.
        /// </summary>
        void ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (BindingContext is SearchClinicsPageViewModel viewmodel)
            {
                if (sender != null)
                {
                    var item = (sender as ListView).SelectedItem as ClinicListItemViewModel;

                    if (item != null)
                    {
                        viewmodel.SelectedClinicItem(item);
                    }
                }
            }

            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// Prism calls Destroy when the page is removed from navigation; detaching the six handlers
        /// here stops the named controls from invoking this page afterwards.
        /// </summary>
        public void Destroy()
        {
            ClinicSearchBar.TextChanged -= SearchBar_TextChanged;
            ClinicSearchBar.SearchButtonPressed -= Handle_SearchButtonPressed;
            _listView.ItemAppearing -= Handle_ItemAppearing;
            pickerPayments.SelectedIndexChanged -= Payments_SelectedIndexChangedAsync;
            pickerServices.SelectedIndexChanged -= Services_SelectedIndexChanged;
            _listView.ItemSelected -= ItemSelected;
        }
    }
}
