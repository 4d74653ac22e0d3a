/*
 * Code-behind for an iOS diary page that adapts its layout to device orientation and safe-area
 * insets and passes user actions to DiaryPageIOSViewModel. The constructor gives the view model a
 * ChangeSelector delegate that slides a week selector and reloads the list for the tapped day, and
 * it subscribes to display changes. OnAppearing refreshes the token and the list. It then sizes
 * the header, footer, grid and list for portrait, or hands landscape layout to DysplayChanged.
 * Picker unfocus rebuilds the three-week strip, list taps go to the view model, and Destroy
 * removes both event subscriptions.
 */
using System;
using DalvaRio.Controls;
using DalvaRio.Models;
using DalvaRio.ViewModels;
using Prism.Ioc;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DiaryPageIOS : ContentPage, IDestructible
    {
        public DiaryPageIOS()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            (Application.Current.MainPage as NavigationPage).BarBackgroundColor = Color.FromHex("#1d9fc0");
            // DeviceDisplay.MainDisplayInfoChanged is a static event, so this subscription keeps
            // the page referenced until Destroy removes it.
            DeviceDisplay.MainDisplayInfoChanged += OnDiaryDisplayInfoChanged;
            try
            {
                // The delegate is installed only when the binding context is already a
                // DiaryPageIOSViewModel at construction; otherwise ChangeSelector is left as it
                // was.
                var vm = BindingContext as DiaryPageIOSViewModel;
                if (vm != null)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        vm.ChangeSelector = async (i) =>
                   {
                       // Slides the selector to column i and keeps the current TranslationY. With
                       // a selector 40 wide and a column spacing of 5, i = 3 gives an X offset of
                       // 135.
                       var p = (selector.Width + weekGrid.ColumnSpacing) * i;
                       await selector.TranslateTo(p, TranslationY);
                       // Steps back to the Sunday of the selected week, then adds i days. A
                       // Wednesday StartDate (DayOfWeek 3) goes back to Sunday, and i = 3 lands on
                       // Wednesday again, so index 0 is always Sunday.
                       var date = vm.SelectedWeek.StartDate;
                       if (date.DayOfWeek != DayOfWeek.Sunday)
                           date = date.AddDays(-(int)(date.DayOfWeek));
                       vm.RefreshList(date.AddDays(i));
                   };
                    });

                }
            }
            catch (System.Exception ex)
            {
                // The exception is swallowed here; the ToString result is discarded.
                ex.ToString();
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Any orientation other than landscape, including unknown, takes this portrait path.
            if(DeviceDisplay.MainDisplayInfo.Orientation != DisplayOrientation.Landscape)
            {
                var vm = BindingContext as DiaryPageIOSViewModel;
                if (vm != null)
                {
                    try
                    {
                        // Token refresh and list refresh sit in separate try blocks, so a failure
                        // in one does not skip the other.
                        vm.RefreshToken();
                    }
                    catch (System.Exception ex)
                    {
                        ex.ToString();
                    }
                    try
                    {
                        vm.RefreshList(vm.DiaryDate);
                    }
                    catch (System.Exception ex)
                    {
                        ex.ToString();
                    }

                    footerBar.IsVisible = false;
                    // With a bottom inset of 34, the view model gets a bottom padding of 39 and
                    // the footer gets 29. The header is pushed down by the top inset.
                    var padding = this.On<iOS>().SafeAreaInsets();
                    vm.CustomBottomPadding = new Thickness(0, 5, 0, 5 + padding.Bottom);
                    vm.ResetScreen();
                    footerBar.Padding = new Thickness(0, 5, 0, padding.Bottom - 5);
                    footerBar.IsVisible = true;
                    header.Padding = new Thickness(0, padding.Top, 0, 0);
                }
                // This sizing runs even without a view model. With a page Height of 812, a header
                // of 100 and a footer of 60, rootGrid requests 652, and a weekGrid 80 tall leaves
                // 572 for the list.
                var headerHeight = header.Height + footerBar.Height;
                rootGrid.HeightRequest = Height - (headerHeight);
                listView.HeightRequest = rootGrid.HeightRequest - weekGrid.Height;

            }
            else if (DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Landscape)
            {
                var vm = BindingContext as DiaryPageIOSViewModel;
                if (vm != null)
                {
                    try
                    {
                        vm.RefreshToken();
                    }
                    catch (System.Exception ex)
                    {
                        ex.ToString();
                    }
                    try
                    {
                        vm.RefreshList(vm.DiaryDate);
                    }
                    catch (System.Exception ex)
                    {
                        ex.ToString();
                    }
                }
                // Landscape hides the week strip and the add button at once; DysplayChanged
                // applies the rest after its delay.
                weekGrid.IsVisible = false;
                plusButton.IsVisible = false;
                DysplayChanged();
            }
        }

        private void OnDiaryDisplayInfoChanged(object sender, DisplayInfoChangedEventArgs e)
        {
            DysplayChanged();
        }

        void DysplayChanged()
        {
            // After 500 ms the callback applies the landscape or portrait layout and returns
            // false, which stops the timer. When the orientation is neither, it returns true and
            // checks again every 500 ms until the orientation is known.
            Device.StartTimer(TimeSpan.FromMilliseconds(500), () =>
            {
                if (DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Landscape)
                {
                    var safeAreaInsets = this.On<iOS>().SafeAreaInsets();
                    // Landscape insets the header by the left and right safe-area insets, shows
                    // the full date in the picker, centres it and zeroes the vertical paddings.
                    fatherHeader.Margin = new Thickness(safeAreaInsets.Left, 0, safeAreaInsets.Right, 0);
                    picker.Format = "dd/MM/yyyy";
                    picker.HorizontalOptions = LayoutOptions.Center;
                    calendarIcon.HorizontalOptions = LayoutOptions.Center;
                    stackCalendar.HorizontalOptions = LayoutOptions.CenterAndExpand;
                    weekGrid.IsVisible = false;
                    plusButton.IsVisible = false;
                    footerBar.Padding = new Thickness(0);
                    header.Padding = new Thickness(0);
                    return false;
                }
                else if (DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Portrait)
                {
                    var inset = this.On<iOS>().SafeAreaInsets();
                    fatherHeader.Margin = new Thickness(0, 0, 0, 0);
                    // Portrait restores the month-only picker format, start alignment, the week
                    // strip and the add button. It also applies the same inset-based paddings as
                    // OnAppearing.
                    picker.Format = "MMMM";
                    stackCalendar.HorizontalOptions = LayoutOptions.FillAndExpand;
                    calendarIcon.HorizontalOptions = LayoutOptions.Start;
                    picker.HorizontalOptions = LayoutOptions.Start;
                    weekGrid.IsVisible = true;
                    plusButton.IsVisible = true;
                    footerBar.Padding = new Thickness(0, 5, 0, inset.Bottom - 5);
                    header.Padding = new Thickness(0, inset.Top, 0, 0);
                    return false;
                }
                return true;
            });
        }

        void _pickerUnfocused(System.Object sender, Xamarin.Forms.FocusEventArgs e)
        {
            var vm = BindingContext as DiaryPageIOSViewModel;
            if(vm != null)
            {
                // The week rebuild is bracketed by stop and start messages, sent through
                // MessagingCenter with a string sender.
                MessagingCenter.Send<string>("StopEventPosition", "stopEventPosition");
                vm.AllWeeks.Clear();
                // Rebuilds three weeks, starting one week before, at, and one week after
                // DatePickerRec. The middle week is then selected.
                vm.AllWeeks.Add(new WeekCalendarModel { StartDate = vm.DatePickerRec.AddDays(-7), TapCommand = vm.TapCommand });
                vm.AllWeeks.Add(new WeekCalendarModel { StartDate = vm.DatePickerRec, TapCommand = vm.TapCommand });
                vm.AllWeeks.Add(new WeekCalendarModel { StartDate = vm.DatePickerRec.AddDays(7), TapCommand = vm.TapCommand });
                vm.SelectedWeek = vm.AllWeeks[1];
                MessagingCenter.Send<string>("StartEventPosition", "startEventPosition");
            }
        }

        async void ListView_ItemSelected(System.Object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
        {
            // Because this handler is async void, exceptions are caught here rather than escaping
            // the handler.
            try
            {
                var vm = BindingContext as DiaryPageIOSViewModel;
                if (vm != null)
                {
                    if(e != null && e.SelectedItem != null)
                    {
                        var item = e.SelectedItem as DiaryItens;
                        // After the view model handles the item type, SelectedItem is reset to
                        // null so the same row can be selected again. That reset raises
                        // ItemSelected with a null item, which the check above ignores.
                        await vm.DiarySelected(item.TypeItem);
                        (sender as ListView).SelectedItem = null;
                    }               
                }
            }
            catch (System.Exception ex)
            {
                ex.ToString();
            }
        }

        public void Destroy()
        {
            // Prism calls this when the page is destroyed. It detaches the list handler and the
            // static display-event subscription.
            listView.ItemSelected -= ListView_ItemSelected;
            DeviceDisplay.MainDisplayInfoChanged -= OnDiaryDisplayInfoChanged;
        }
    }
}
