/*
 * Draws a one-month calendar grid from bindable properties and rebuilds it whenever the month, the
 * event list or a marked date in the shown month changes. OnPropertyChanged routes these changes
 * to LoadCalendar, which clears the grid and adds a header row of weekday letters, then one row
 * per week of day cells coloured by matching events. Tapping a numbered cell writes its day number
 * back through the two-way SelectedDay property. Destroy detaches the collection handler that the
 * EventList change attached.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalendarControl : ContentView, IDestructible
    {

        public CalendarControl()
        {
            InitializeComponent();
        }

        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Every branch ends in a full rebuild; no change updates single cells.
            if (propertyName == "MonthDate")
            {
                LoadCalendar();
            }
            else if (propertyName == "EventList")
            {
                // The list is redrawn at once, and its handler is attached so that later adds or
                // removes also trigger a rebuild.
                LoadCalendar();
                if (EventList != null)
                {
                    EventList.CollectionChanged += EventList_CollectionChanged;
                }
            }
            else if (propertyName == "MarkedDate")
            {
                // A marked date outside the displayed month and year leaves the grid as it is.
                if (MonthDate.Month == MarkedDate.Month)
                {
                    if (MonthDate.Year == MarkedDate.Year)
                    {
                        LoadCalendar();
                    }
                }
            }
        }

        private void EventList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            LoadCalendar();
        }

        public static BindableProperty MonthDateProperty = BindableProperty.Create(propertyName: "MonthDate",
                    returnType: typeof(DateTime),
                    declaringType: typeof(DateTime),
                    defaultValue: DateTime.Now,
                    defaultBindingMode: BindingMode.OneWay);

        public static BindableProperty MarkedDateProperty = BindableProperty.Create(propertyName: "MarkedDate",
                    returnType: typeof(DateTime),
                    declaringType: typeof(DateTime),
                    defaultValue: DateTime.Now,
                    defaultBindingMode: BindingMode.OneWay);

        public static BindableProperty EventListProperty = BindableProperty.Create(propertyName: "EventList",
                                                                                     returnType: typeof(ObservableCollection<CalendarEventItem>),
                                                                                     declaringType: typeof(ObservableCollection<CalendarEventItem>),
                                                                                     defaultValue: null,
                                                                                     defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Two-way binding is what carries a tapped day number back to the bound source; the
        /// default 0 means no day was picked yet.
        /// </summary>
        public static BindableProperty SelectedDayProperty = BindableProperty.Create(propertyName: "SelectedDay",
                        returnType: typeof(int),
                        declaringType: typeof(int),
                        defaultValue: 0,
                        defaultBindingMode: BindingMode.TwoWay);

        public void LoadCalendar()
        {
            gridCalendar.IsVisible = true;

            // Rows and children are both cleared so that a shorter month does not keep the extra
            // week row of a longer one.
            gridCalendar.Children.Clear();
            gridCalendar.RowDefinitions.Clear();

            LoadWeekDays();

            DateTime date = new DateTime(MonthDate.Year, MonthDate.Month, 1);
            // DayOfWeek counts Sunday as 0, so the offset is the number of blank cells before day
            // 1 in a Sunday-first row.
            int firstDayOffset = (int)date.DayOfWeek;
            // Stepping to the first of next month and back one day gives the last day, e.g. 28 or
            // 29 for February.
            int daysInMonth = date.AddMonths(1).AddDays(-1).Day;
            // Example: 31 days starting on a Friday (offset 5) gives ceil(36 / 7) = 6 week rows.
            int nbWeeks = (int)Math.Ceiling((decimal)(daysInMonth + firstDayOffset) / 7);
            int dayCount = 1;
            for (int week = 0; week < nbWeeks; week++)
            {
                // Grid row 0 holds the weekday header, so week n is placed in row n + 1.
                gridCalendar.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                for (int day = 0; day < 7; day++)
                {
                    if (week == 0 && day < firstDayOffset)
                    {
                        gridCalendar.Children.Add(new CalendarDay("", null, null, true), day, week + 1);
                    }
                    else if (dayCount <= daysInMonth)
                    {
                        List<string> myColor = new List<string>();
                        if (EventList != null)
                        {
                            // Events are matched on the day of the month only, and each matching
                            // event adds its colour to the cell.
                            myColor = EventList.Where(z => z.Date.Day == dayCount).Select(s => s.Color).ToList();
                        }

                        CalendarDay lbl = new CalendarDay(dayCount.ToString(), myColor, null, true);
                        var tapGesture = new TapGestureRecognizer();

                        // Only numbered cells get a tap recognizer, so blank leading or trailing
                        // cells never raise TapGesture_Tapped.
                        tapGesture.Tapped += TapGesture_Tapped;
                        lbl.GestureRecognizers.Add(tapGesture);
                        gridCalendar.Children.Add(lbl, day, week + 1);
                        dayCount++;
                    }
                    else
                    {
                        // Cells after the last day fill out the final week row so that all seven
                        // columns are occupied.
                        gridCalendar.Children.Add(new CalendarDay("", null, null, true), day, week + 1);
                    }

                }
            }
        }

        private void TapGesture_Tapped(object sender, EventArgs e)
        {
            CalendarDay text = (CalendarDay)sender;
            if (text != null)
            {
                // The day number is read back from the cell's label text, which LoadCalendar set
                // from dayCount.
                SelectedDay = int.Parse(text.FindByName<Label>("labelDay").Text);
            }
        }

        /// <summary>
        /// Headers are added in Sunday-first order to columns 0 to 6, matching the DayOfWeek offset
        /// used for the day cells. They are built with false as the last argument, unlike every day
        /// cell.
        /// </summary>
        public void LoadWeekDays()
        {
            gridCalendar.Children.Add(new CalendarDay("D", null, null, false), 0, 0);
            gridCalendar.Children.Add(new CalendarDay("S", null, null, false), 1, 0);
            gridCalendar.Children.Add(new CalendarDay("T", null, null, false), 2, 0);
            gridCalendar.Children.Add(new CalendarDay("Q", null, null, false), 3, 0);
            gridCalendar.Children.Add(new CalendarDay("Q", null, null, false), 4, 0);
            gridCalendar.Children.Add(new CalendarDay("S", null, null, false), 5, 0);
            gridCalendar.Children.Add(new CalendarDay("S", null, null, false), 6, 0);
        }

        public DateTime MarkedDate
        {
            get { return (DateTime)GetValue(MarkedDateProperty); }
            private set { SetValue(MarkedDateProperty, value); }
        }

        public int SelectedDay
        {
            get { return (int)GetValue(SelectedDayProperty); }
            private set { SetValue(SelectedDayProperty, value); }
        }

        public DateTime MonthDate
        {
            get { return (DateTime)GetValue(MonthDateProperty); }
            private set { SetValue(MonthDateProperty, value); }
        }

        public ObservableCollection<CalendarEventItem> EventList
        {
            get { return (ObservableCollection<CalendarEventItem>)GetValue(EventListProperty); }
            private set { SetValue(EventListProperty, value); }
        }

        /// <summary>
        /// Detaches the handler only from the list that is current at this call.
        /// </summary>
        public void Destroy()
        {
            if (EventList != null)
            {
                EventList.CollectionChanged -= EventList_CollectionChanged;
            }
        }
    }
}
