/*
 * Builds a seven-day strip inside weekGrid whenever StartDate is set, starting from the Sunday on
 * or before that date. Each day becomes a StackLayout holding a two-row Grid (abbreviated day name
 * above, two-digit day of month below) placed in columns 0 to 6. Tapping a day takes the current
 * page from the top of the navigation stack, casts it to DiaryPageIOS or DiaryPage depending on
 * the platform, and runs its view model's TapCommand with the tapped day-of-month number. The
 * control's own TapCommand and SelectedDate properties are not used by this tap path.
 */
using CarouselView.FormsPlugin.Abstractions;
using DalvaRio.ViewModels;
using DalvaRio.Views;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WeekCalendarView : ContentView
    {
        /// <summary>
        /// Two-way binding, so a view model can push a new week start in and the rebuilt strip
        /// follows through OnPropertyChanged.
        /// </summary>
        public static readonly BindableProperty StartDateProperty = BindableProperty.Create(nameof(StartDate), typeof(DateTime?), typeof(WeekCalendarView), default(DateTime?), BindingMode.TwoWay);
        public static BindableProperty TapCommandProperty = BindableProperty.Create(nameof(TapCommand), typeof(ICommand), typeof(WeekCalendarView), null, BindingMode.TwoWay);
        public ICommand TapCommand
        {
            get { return (ICommand)GetValue(TapCommandProperty); }
            set { SetValue(TapCommandProperty, value); }
        }
        public DateTime? StartDate
        {
            get { return (DateTime?)GetValue(StartDateProperty); }
            set { SetValue(StartDateProperty, value); }
        }
        public DateTime? SelectedDate
        {
            get { return (DateTime?)GetValue(SelectedDateProperty); }
            set { SetValue(SelectedDateProperty, value); }
        }
        public readonly BindableProperty SelectedDateProperty = BindableProperty.Create(nameof(SelectedDate), typeof(DateTime?), typeof(CarouselViewControl), null, BindingMode.TwoWay);

        public WeekCalendarView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilds only for StartDate changes; a null StartDate leaves the strip as it was.
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(StartDate))
            {
                if (StartDate != null)
                {
                    // Despite its name, this ends up as the Sunday of the week, because DayOfWeek
                    // counts Sunday as 0. For a Wednesday (3) it steps back 3 days to Sunday; a
                    // Sunday (0) fails the test below and stays as is.
                    var tempMondayDate = StartDate.GetValueOrDefault();
                    var dayOfWeek = StartDate.GetValueOrDefault().DayOfWeek;
                    if ((int)dayOfWeek >= 1)
                    {
                        tempMondayDate = StartDate.GetValueOrDefault().AddDays(-(int)dayOfWeek);
                    }
                    var firstStackLayout = new StackLayout();
                    var auxGrid = new Grid()
                    {
                        RowDefinitions = new RowDefinitionCollection()
                    };
                    // iOS gets default-sized rows, other platforms fixed heights of 20 and 45 for
                    // the name row and the number row.
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        auxGrid.RowDefinitions.Add(new RowDefinition());
                        auxGrid.RowDefinitions.Add(new RowDefinition());
                    }
                    else 
                    {
                        auxGrid.RowDefinitions.Add(new RowDefinition() { Height = 20 });
                        auxGrid.RowDefinitions.Add(new RowDefinition() { Height = 45 });
                    }
                    
                    // Row 0 holds the culture's abbreviated day name, cut at the first hyphen and
                    // upper-cased.
                    auxGrid.Children.Add(new Label
                    {
                        FontSize = 11,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        Text = tempMondayDate.ToString("ddd", System.Globalization.CultureInfo.CurrentCulture).Split('-').FirstOrDefault().ToUpper()
                    }, 0, 0);
                    // Row 1 holds the two-digit day of month, which is what the tap handler
                    // parses, so it must stay the grid's last child.
                    auxGrid.Children.Add(new Label()
                    {
                        FontSize = 18,
                        FontAttributes = FontAttributes.Bold,
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center,
                        Text = tempMondayDate.ToString("dd")
                    }, 0, 1);
                    // The handler finds the day number again through the layout's first child (the
                    // Grid) and that grid's last child (the number label). int.Parse turns "05"
                    // into 5, so the view model gets only the day of month, with no month or year.
                    firstStackLayout.GestureRecognizers.Add(new TapGestureRecognizer()
                    {
                        Command = new Command(() =>
                        {
                            if (Device.RuntimePlatform == Device.iOS)
                            {
                                // The top of the navigation stack must be a DiaryPageIOS whose
                                // BindingContext is a DiaryPageIOSViewModel, or these casts yield
                                // null.
                                var page = (Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault() as DiaryPageIOS);
                                var viewModel = (page.BindingContext as DiaryPageIOSViewModel);
                                var text = (firstStackLayout.Children.FirstOrDefault() as Grid).Children.LastOrDefault() as Label;
                                viewModel.TapCommand.Execute(int.Parse(text.Text));
                            }
                            else
                            {
                                // On other platforms the top page must be a DiaryPage bound to a
                                // DiaryPageViewModel.
                                var page = (Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault() as DiaryPage);
                                var viewModel = (page.BindingContext as DiaryPageViewModel);
                                var text = (firstStackLayout.Children.FirstOrDefault() as Grid).Children.LastOrDefault() as Label;
                                viewModel.TapCommand.Execute(int.Parse(text.Text));
                            }
                        })
                    });
                    firstStackLayout.Children.Add(auxGrid);
                    // Clearing first keeps repeated StartDate changes from piling new days on top
                    // of the old columns.
                    weekGrid.Children.Clear();
                    weekGrid.Children.Add(firstStackLayout, 0, 0);
                    // tempDate starts one day after the Sunday, so the loop fills Monday through
                    // Saturday into columns 1 to 6.
                    var tempDate = tempMondayDate;
                    tempDate = tempDate.AddDays(1);
                    for (int i = 1; i <= 6; i++)
                    {
                        var auxStackLayout = new StackLayout();
                        // Each loop pass makes a new Grid and StackLayout. The lambda below
                        // captures this pass's auxStackLayout, so each tap reads its own day.
                        auxGrid = new Grid()
                        {
                            RowDefinitions = new RowDefinitionCollection()
                        };
                        if (Device.RuntimePlatform == Device.iOS)
                        {
                            auxGrid.RowDefinitions.Add(new RowDefinition());
                            auxGrid.RowDefinitions.Add(new RowDefinition());
                        }
                        else
                        {
                            auxGrid.RowDefinitions.Add(new RowDefinition() { Height = 20 });
                            auxGrid.RowDefinitions.Add(new RowDefinition() { Height = 45 });
                        }
                        auxGrid.Children.Add(new Label
                        {
                            FontSize = 11,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            Text = tempDate.ToString("ddd", System.Globalization.CultureInfo.CurrentCulture).Split('-').FirstOrDefault().ToUpper()
                        }, 0, 0);
                        auxGrid.Children.Add(new Label()
                        {
                            FontSize = 18,
                            FontAttributes = FontAttributes.Bold,
                            HorizontalOptions = LayoutOptions.Center,
                            VerticalOptions = LayoutOptions.Center,
                            Text = tempDate.ToString("dd").ToUpper()
                        }, 0, 1);
                        auxStackLayout.Children.Add(auxGrid);
                        auxStackLayout.GestureRecognizers.Add(new TapGestureRecognizer()
                        {
                            Command = new Command(() =>
                            {
                                if (Device.RuntimePlatform == Device.iOS)
                                {
                                    var page = (Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault() as DiaryPageIOS);
                                    var viewModel = (page.BindingContext as DiaryPageIOSViewModel);
                                    // Same lookup as the first column: first child Grid, then its
                                    // last child label with the day number.
                                    var text = (auxStackLayout.Children.FirstOrDefault() as Grid).Children.LastOrDefault() as Label;
                                    viewModel.TapCommand.Execute(int.Parse(text.Text));
                                }
                                else
                                {
                                    var page = (Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault() as DiaryPage);
                                    var viewModel = (page.BindingContext as DiaryPageViewModel);
                                    var text = (auxStackLayout.Children.FirstOrDefault() as Grid).Children.LastOrDefault() as Label;
                                    viewModel.TapCommand.Execute(int.Parse(text.Text));
                                }
                            })
                        });
                        weekGrid.Children.Add(auxStackLayout, i, 0);
                        // Moves to the next day after placing the column; month ends roll over
                        // through AddDays, so a week can show 30, 31, 01.
                        tempDate = tempDate.AddDays(1);
                    }
                }
            }
        }
    }
}
