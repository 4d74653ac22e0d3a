/*
 * Renders a clinic's detail page and builds its schedule grid in code. The constructor uses
 * TryCast to set the view model's AddTime delegate, and calling it refills ScheduleTimeGrid from
 * the first service calendar of vm.Professional. Tapping a generated cell or button runs a view
 * model command, passing the chosen schedule entry or next date. Scrolling past the header shows
 * the clinic name as the page title, and OnAppearing restores the status bar colour and the iOS
 * safe-area padding. Destroy detaches the scroll handler when Prism tears the page down.
 */
using System;
using System.Linq;
using DalvaRio.Controls;
using DalvaRio.Infra;
using DalvaRio.ViewModels;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class ClinicDetailPage : ContentPage, IDestructible
    {
        public ClinicDetailPage ()
        {
            InitializeComponent ();
            
            // The page supplies its own header, so the navigation bar is hidden.
            NavigationPage.SetHasNavigationBar(this, false);
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#1b9ac8");
            
            BindingContext.TryCast<ClinicDetailPageViewModel>(vm =>
            {
                // The grid is rebuilt only when the view model calls this delegate, so it can run
                // again after the schedule data changes. Each run clears the grid's children and
                // row definitions before adding new ones.
                vm.AddTime = () =>
                {
                    // When the first calendar has no time slots but has a next schedule, the grid
                    // becomes a single full-width button for that date. Otherwise it shows one
                    // cell per slot.
                    if (vm.Professional.ServiceCalendars.FirstOrDefault().ServiceSchedules.Count == 0 &&
                        vm.Professional.ServiceCalendars.FirstOrDefault().NextSchedule != null)
                    {
                        ScheduleTimeGrid.Children.Clear();
                        ScheduleTimeGrid.RowDefinitions.Clear();
                        ScheduleTimeGrid.ColumnDefinitions.Clear();
                        
                        ScheduleTimeGrid.RowDefinitions.Add(
                            new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)});
                        
                        ScheduleTimeGrid.ColumnDefinitions.Add(
                            new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)});
                        
                        var day =  vm.Professional.ServiceCalendars.FirstOrDefault().NextSchedule;
                        // Builds text such as "<weekday name> - 05/03/2024", using the integer
                        // DayOfWeek value (Sunday = 0) for the weekday.
                        var dayDisplay =
                            ClinicsTabbedPageViewModel.DayToString((int) Convert.ToDateTime(day).DayOfWeek) + " - " +
                            Convert.ToDateTime(day).ToString("dd/MM/yyyy");

                        // The raw NextSchedule value, not the formatted text, goes to
                        // NextScheduleCommand.
                        var btn = new Button
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            Command = vm.NextScheduleCommand,
                            CommandParameter = day,
                            HeightRequest = 37,
                            Text = "Próximo Horário: " + dayDisplay,
                            BackgroundColor = Color.FromHex("#1da7b7"),
                            TextColor = Color.White,
                            FontFamily = Device.RuntimePlatform == "Android" ? "Carnas.otf#Carnas" : "Carnas",
                            CornerRadius = 25,
                            FontSize = 13
                        };
                        
                        ScheduleTimeGrid.Children.Add(btn, 0, 0);
                    }
                    else
                    {
                        ScheduleTimeGrid.Children.Clear();
                        ScheduleTimeGrid.RowDefinitions.Clear();

                        // Each slot's index divided by 4 sets its row, so the slots fill rows of
                        // four. For example, 10 slots give rows of 4, 4 and 2.
                        var scheduleDurationByHour = vm.Professional.ServiceCalendars.FirstOrDefault().ServiceSchedules
                            .Select((p, i) => new {Group = i / 4, Person = p})
                            .GroupBy(x => x.Group, x => x.Person)
                            .Select(g => g.ToArray());
                        foreach (var hourGroup in scheduleDurationByHour)
                        {
                            ScheduleTimeGrid.RowDefinitions.Add(
                                new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)});

                            // This row is the one just added, so its index is the count minus one.
                            var row = ScheduleTimeGrid.RowDefinitions.Count - 1;
                            // j is the column, reset for each row, so it runs 0 to 3.
                            var j = 0;

                            foreach (var data in hourGroup)
                            {
                                var day = new Grid
                                {
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    VerticalOptions = LayoutOptions.FillAndExpand
                                };
                                
                                // The whole cell is tappable, and TapAtHour receives that slot's
                                // schedule object.
                                day.GestureRecognizers.Add(
                                    new TapGestureRecognizer()
                                    {
                                        Command = vm.TapAtHour,
                                        CommandParameter = data
                                    });

                                var bg = new Image
                                {
                                    Source = "timebg.png",
                                    Aspect = Aspect.AspectFit,
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    HeightRequest = 40
                                };
                                
                                // The background image and the label share cell (0,0), so the
                                // start time is drawn over the image.
                                day.Children.Add(bg, 0, 0);
                                
                                var hour = new Label
                                {
                                    Text = data.StartTime,
                                    FontFamily = Device.RuntimePlatform == "Android" ? "CarnasBold.otf#Carnas-Bold" : "Carnas-Bold",
                                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                                    VerticalOptions = LayoutOptions.CenterAndExpand,
                                    FontSize = 13
                                };
                                
                                day.Children.Add(hour, 0, 0);
                                
                                ScheduleTimeGrid.Children.Add(day,
                                    j, row);

                                j++;
                            }
                        }
                    }
                };
            });
        }
        
        #region ANDROID & IOS LIFECYCLE

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The colour is set again each time the page appears, not only when the constructor
            // runs.
            DependencyService.Get<IStatusBar>().ChangeStatusBarColor("#1b9ac8");
            
            if (Device.RuntimePlatform == "iOS")
            {
                // On iOS, the top safe-area inset is added as padding so the header sits below the
                // notch or status bar.
                header.Padding = new Thickness(0,this.On<iOS>().SafeAreaInsets().Top,0,0);
            }
        }

        #endregion
        
        #region SCROLL

        private void ScrollView_Scrolled(object sender, ScrolledEventArgs e)
        {
            if (BindingContext is ClinicDetailPageViewModel vm)
            {
                // The header height is truncated to an int before comparing. With a header 200
                // high, a ScrollY of 250 shows the clinic name and a ScrollY of 120 clears the
                // title.
                int headerHeight = (int) gridHeader.Height;
                
                if (e.ScrollY >= headerHeight)
                {
                    vm.TitlePage = vm.ClinicName;
                    return;
                }
                
                vm.TitlePage = "";
            }
        }
        
        #endregion
        
        #region DISPOSE
        
        public void Destroy()
        {
            // Detaches the handler from _scroll so scrolling no longer updates the view model
            // after Prism destroys the page.
            _scroll.Scrolled -= ScrollView_Scrolled;
        }
        
        #endregion
        
    }
}
