/*
 * Code-behind for a diary page. It links a week selector animation to the view model and keeps the
 * layout in step with device orientation. It rebuilds the three-week strip when the date picker
 * loses focus and passes list selections to the view model. On back press it asks whether to close
 * the app and, if confirmed, clears stored session data before finishing. Orientation layout is
 * driven both from OnAppearing and from the display-info event, with the final adjustments done in
 * a timer callback, and Destroy detaches the page's handlers.
 */
using System;
using Xamarin.Forms;
using Prism.Mvvm;
using DalvaRio.ViewModels;
using Prism.Navigation;
using DalvaRio.Infra;
using DLToolkit.Forms.Controls;
using SkiaSharp;
using DalvaRio.Models;
using Microsoft.AppCenter.Analytics;
using DalvaRio.Service;
using DalvaRio.Service.Infra;
using Xamarin.Essentials;
using Prism.Services;
using Acr.UserDialogs;

namespace DalvaRio.Views
{
    public partial class DiaryPage : ContentPage, IDestructible
    {
        public DiaryPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("White");

            // MainDisplayInfoChanged is a static event, so the page stays referenced from it until
            // Destroy unsubscribes.
            DeviceDisplay.MainDisplayInfoChanged += OnDiaryDisplayInfoChanged;

            try {

            // If BindingContext is not yet a DiaryPageViewModel at construction, this page never
            // assigns ChangeSelector.
            var vm = this.BindingContext as DiaryPageViewModel;
            if (vm != null) {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Selector necessário para animar o mês, ao clicar o dia
                    vm.ChangeSelector = (step) =>
                    {
                        // One step moves the selector by one cell plus the column gap; with cell
                        // width 40, spacing 4 and step 3, the selector is translated to x = 132.
                        var width = this.selector.Width + this.weekGrid.ColumnSpacing;
                        var translation = width * step;
                        this.selector.TranslateTo(translation, this.TranslationY);

                        // The date is rewound to the Sunday of the selected week, so step counts
                        // days from Sunday: a Wednesday start (DayOfWeek 3) goes back 3 days, and
                        // step 2 then gives Tuesday.
                        var date = vm.SelectedWeek.StartDate;
                        if (date.DayOfWeek > 0)
                            date = date.AddDays(-(int)date.DayOfWeek);

                        var newDate = date.AddDays(step);
                        vm.RefreshList(newDate);
                    };
                });
            }

            } catch (Exception) {}

        }

        protected override void OnAppearing() {

            base.OnAppearing();

            var vm = this.BindingContext as DiaryPageViewModel;
            if (vm != null) {
                // Each refresh has its own try, so a failing token refresh does not skip reloading
                // the list.
                try { vm.RefreshToken(); } catch(Exception) {}
                try { vm.RefreshList(vm.DiaryDate); } catch(Exception) {}
            }

            // 2 - Landscape
            if (DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Landscape) {

                // Landscape hides the week grid and plus button at once, and DysplayChanged
                // applies the remaining layout after its delay.
                weekGrid.IsVisible = false;
                plusButton.IsVisible = false;

                DysplayChanged();

            }
            else {

                // Root grid gets the page height minus header and footer, and the list gets what
                // is left below the week grid: page 800, header 60, footer 50 gives 690, and a
                // 100-high week grid leaves 590.
                var sos = this.header.Height + this.footerBar.Height;
                rootGrid.HeightRequest = this.Height - sos;
                listView.HeightRequest = (this.rootGrid.HeightRequest - weekGrid.Height);

            }

        }

        private void OnDiaryDisplayInfoChanged(object sender, DisplayInfoChangedEventArgs e)
        {
            // 2 - Landscape
            if (DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Landscape) {

                // Both branches make the same call, because the timer callback checks the
                // orientation again itself.
                DysplayChanged();


            } else { // 1 - Portrait

                DysplayChanged();
            }
        }

        void DysplayChanged() {

            // The callback first runs after 500 ms; returning false stops the timer, and returning
            // true, when the orientation is neither landscape nor portrait, retries every 500 ms
            // until it is known.
            Device.StartTimer(TimeSpan.FromMilliseconds(500), () => {

                if (DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Landscape) {

                    plusButton.IsVisible = false;

                    picker.Margin = new Thickness(7, 0, 0, 4);

                    listView.Margin = new Thickness(0, 4, 5, 0);

                    // Landscape shows the full date, while portrait shows only the month name.
                    picker.Format = "dd/MM/yyyy";

                    picker.HorizontalOptions = LayoutOptions.Center;

                    calendarIcon.HorizontalOptions = LayoutOptions.Center;

                    stackCalendar.HorizontalOptions = LayoutOptions.CenterAndExpand;

                    weekGrid.IsVisible = false;

                    return false;
                }
                else if (DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Portrait) {

                    var sos = this.header.Height + this.footerBar.Height;
                    rootGrid.HeightRequest = this.Height - sos;
                     listView.HeightRequest = (this.rootGrid.HeightRequest - weekGrid.Height);

                    plusButton.IsVisible = true;

                    picker.Margin = new Thickness(7, 0, 0, 12);

                    listView.Margin = new Thickness(0, 16, 5, 0);

                    picker.Format = "MMMM";

                    stackCalendar.HorizontalOptions = LayoutOptions.FillAndExpand;

                    calendarIcon.HorizontalOptions = LayoutOptions.Start;

                    picker.HorizontalOptions = LayoutOptions.Start;

                    weekGrid.IsVisible = true;

                    return false;
                }

                return true;
            });
        }


        private void _pickerUnfocused(object sender, FocusEventArgs e)
        {
            var vm = this.BindingContext as DiaryPageViewModel;
            if (vm != null) {

                // The stop and start messages bracket the rebuild, so listeners are paused while
                // AllWeeks is cleared and refilled.
                Xamarin.Forms.MessagingCenter.Send<string>("StopEventPosition", "stopEventPosition");

                vm.AllWeeks.Clear();
                // The strip always holds three weeks: the one before the picked date, the one
                // starting on it, and the one after, with the middle one selected.
                vm.AllWeeks.Add(new WeekCalendarModel() { StartDate = vm.DatePickerDiary.AddDays(-7) , TapCommand = vm.TapCommand });
                vm.AllWeeks.Add(new WeekCalendarModel() { StartDate = vm.DatePickerDiary, TapCommand = vm.TapCommand });
                vm.AllWeeks.Add(new WeekCalendarModel() { StartDate = vm.DatePickerDiary.AddDays(7) , TapCommand = vm.TapCommand });
                vm.SelectedWeek = vm.AllWeeks[1];

                Xamarin.Forms.MessagingCenter.Send<string>("StartEventPosition", "startEventPosition");
            }
        }

        async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var vm = this.BindingContext as DiaryPageViewModel;
            if (vm != null && e != null && e.SelectedItem != null) {
                // SelectedItem is cast to DiaryItens, and only its TypeItem reaches the view
                // model.
                await vm.DiarySelected(((DiaryItens)e.SelectedItem).TypeItem);
                (sender as ListView).SelectedItem = null;
            }
        }

        public void Destroy()
        {
            listView.ItemSelected -= ListView_ItemSelected;
            DeviceDisplay.MainDisplayInfoChanged -= OnDiaryDisplayInfoChanged;
        }

        /// <summary>
        /// Returning true at once cancels the default back navigation, and the dialog's answer is
        /// handled later in the continuation; Cancel leaves everything unchanged.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            var alertConfig = new ConfirmConfig()
            {
                Title = "Deseja fechar o MySaúde?",
                Message = "Você realmente deseja fechar o MySaúde?",
                OkText = "Ok",
                CancelText = "Cancelar"
            };

            UserDialogs.Instance.ConfirmAsync(alertConfig).ContinueWith(async task =>
            {
                if (task.Result)
                {
                    // In-memory session data and the stored preference keys are cleared before the
                    // app finishes.
                    DalvaRioApplication.AccessTokenToLogin = null;
                    DalvaRioApplication.EHRInfo = null;
                    DalvaRioApplication.LoginUserInfo = null;
                    DalvaRioApplication.People = null;
                    DalvaRioApplication.SubjectNamespace = null;

                    var preferences = DependencyService.Get<IUserPreferences>();
                    preferences.PutString("UPDATEFCMMSGISACTIVE", null);
                    preferences.PutString("AccessToken", null);
                    preferences.PutString("RefreshToken", null);
                    preferences.PutString("ExpireIn", null);
                    preferences.PutString("SsoId", null);
                    preferences.PutString("SsoSource", null);
                    preferences.PutString("Picture", null);
                    preferences.PutString("Email", null);
                    preferences.PutString("Name", null);
                    preferences.PutString("UserLogin", null);
                    preferences.PutString("UserPassword", null);
                    preferences.PutString("UserUuid", null);
                    // This flag is reset to false instead of being cleared like the string keys.
                    preferences.PutBool("StopUpdateHealthHistory", false);

                    MessagingCenter.Unsubscribe<string>("pushNotification", "UpdateMsg");

                    // The pedometer and database cleanup runs only on Android, and its errors are
                    // swallowed so FinishApp is still reached.
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        try
                        {
                            DependencyService.Get<IPedometer>().StopService();
                            MessagingCenter.Unsubscribe<Step>(this, "Step");

                            await App.Database.ClearAttachmentFileListAsync();
                            await App.Database.DeleteConfigTableAsync();
                        }
                        catch (Exception) { }
                    }

                    // The app is finished on every platform once the user confirms.
                    DependencyService.Get<IBackButtonPressed>().FinishApp();
                }
            });

            return true;
        }
    }
}
