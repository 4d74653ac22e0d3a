// Stands in for XamForms.Controls.Calendar (XamForms.Controls.Calendar): a month calendar built of Forms views.
// A title with the month and arrow buttons to change it, a row of weekday names starting at StartDay, and one
// button per day (its text the day number, its AutomationId the date as yyyy-MM-dd). SpecialDates are shown in
// their own colours; tapping a day selects it, raises DateClicked and executes DateCommand with the DateTime.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace XamForms.Controls
{
    public class Calendar : ContentView
    {
        public static readonly BindableProperty StartDateProperty =
            BindableProperty.Create(nameof(StartDate), typeof(DateTime), typeof(Calendar), DateTime.Today, propertyChanged: Rebuild);

        public static readonly BindableProperty SelectedDateProperty =
            BindableProperty.Create(nameof(SelectedDate), typeof(DateTime?), typeof(Calendar), null, BindingMode.TwoWay, propertyChanged: Repaint);

        public static readonly BindableProperty StartDayProperty =
            BindableProperty.Create(nameof(StartDay), typeof(DayOfWeek), typeof(Calendar), DayOfWeek.Sunday, propertyChanged: Rebuild);

        public static readonly BindableProperty TitleLabelFontAttributesProperty =
            BindableProperty.Create(nameof(TitleLabelFontAttributes), typeof(FontAttributes), typeof(Calendar), FontAttributes.None, propertyChanged: Rebuild);

        public static readonly BindableProperty TitleLeftArrowTextColorProperty =
            BindableProperty.Create(nameof(TitleLeftArrowTextColor), typeof(Color), typeof(Calendar), Color.Blue, propertyChanged: Rebuild);

        public static readonly BindableProperty TitleRightArrowTextColorProperty =
            BindableProperty.Create(nameof(TitleRightArrowTextColor), typeof(Color), typeof(Calendar), Color.Blue, propertyChanged: Rebuild);

        public static readonly BindableProperty SelectedBorderWidthProperty =
            BindableProperty.Create(nameof(SelectedBorderWidth), typeof(int), typeof(Calendar), 3, propertyChanged: Repaint);

        public static readonly BindableProperty SelectedBorderColorProperty =
            BindableProperty.Create(nameof(SelectedBorderColor), typeof(Color), typeof(Calendar), Color.FromHex("#c82727"), propertyChanged: Repaint);

        /// <summary>
        /// This calendar has no MinDate, MaxDate or other way to disable a day, unlike
        /// XamForms.Controls.Calendar, so this colour is stored and repaints on change but is never
        /// put on a button.
        /// </summary>
        public static readonly BindableProperty DisabledBorderColorProperty =
            BindableProperty.Create(nameof(DisabledBorderColor), typeof(Color), typeof(Calendar), Color.FromHex("#cccccc"), propertyChanged: Repaint);

        public static readonly BindableProperty SpecialDatesProperty =
            BindableProperty.Create(nameof(SpecialDates), typeof(ICollection<SpecialDate>), typeof(Calendar), null,
                propertyChanged: OnSpecialDatesChanged, defaultValueCreator: b => new List<SpecialDate>());

        public static readonly BindableProperty DateCommandProperty =
            BindableProperty.Create(nameof(DateCommand), typeof(ICommand), typeof(Calendar), null);

        private readonly Label _title;
        private readonly Button _left;
        private readonly Button _right;
        private readonly Grid _days;
        private readonly Dictionary<DateTime, Button> _buttons = new Dictionary<DateTime, Button>();

        public event EventHandler<DateTimeEventArgs> DateClicked;

        public Calendar()
        {
            _title = new Label { HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.Center, HorizontalTextAlignment = TextAlignment.Center };
            _left = new Button { Text = "<", AutomationId = "CalendarPreviousMonth", BackgroundColor = Color.Transparent };
            _right = new Button { Text = ">", AutomationId = "CalendarNextMonth", BackgroundColor = Color.Transparent };
            _left.Clicked += (s, e) => StartDate = FirstOfMonth(StartDate).AddMonths(-1);
            _right.Clicked += (s, e) => StartDate = FirstOfMonth(StartDate).AddMonths(1);
            _days = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
            for (var c = 0; c < 7; c++)
                _days.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            Content = new StackLayout
            {
                Spacing = 0,
                Children =
                {
                    new StackLayout { Orientation = StackOrientation.Horizontal, Children = { _left, _title, _right } },
                    _days
                }
            };
            Build();
        }

        /// <summary>A day of the month shown.</summary>
        public DateTime StartDate
        {
            get { return (DateTime)GetValue(StartDateProperty); }
            set { SetValue(StartDateProperty, value); }
        }

        public DateTime? SelectedDate
        {
            get { return (DateTime?)GetValue(SelectedDateProperty); }
            set { SetValue(SelectedDateProperty, value); }
        }

        public DayOfWeek StartDay
        {
            get { return (DayOfWeek)GetValue(StartDayProperty); }
            set { SetValue(StartDayProperty, value); }
        }

        public FontAttributes TitleLabelFontAttributes
        {
            get { return (FontAttributes)GetValue(TitleLabelFontAttributesProperty); }
            set { SetValue(TitleLabelFontAttributesProperty, value); }
        }

        public Color TitleLeftArrowTextColor
        {
            get { return (Color)GetValue(TitleLeftArrowTextColorProperty); }
            set { SetValue(TitleLeftArrowTextColorProperty, value); }
        }

        public Color TitleRightArrowTextColor
        {
            get { return (Color)GetValue(TitleRightArrowTextColorProperty); }
            set { SetValue(TitleRightArrowTextColorProperty, value); }
        }

        public int SelectedBorderWidth
        {
            get { return (int)GetValue(SelectedBorderWidthProperty); }
            set { SetValue(SelectedBorderWidthProperty, value); }
        }

        public Color SelectedBorderColor
        {
            get { return (Color)GetValue(SelectedBorderColorProperty); }
            set { SetValue(SelectedBorderColorProperty, value); }
        }

        public Color DisabledBorderColor
        {
            get { return (Color)GetValue(DisabledBorderColorProperty); }
            set { SetValue(DisabledBorderColorProperty, value); }
        }

        public ICollection<SpecialDate> SpecialDates
        {
            get { return (ICollection<SpecialDate>)GetValue(SpecialDatesProperty); }
            set { SetValue(SpecialDatesProperty, value); }
        }

        public ICommand DateCommand
        {
            get { return (ICommand)GetValue(DateCommandProperty); }
            set { SetValue(DateCommandProperty, value); }
        }

        /// <summary>Shows the special dates again, after the collection was changed in place.</summary>
        public void RaiseSpecialDatesChanged()
        {
            Paint();
        }

        /// <summary>What a tap on a day does: select it, raise DateClicked, execute DateCommand.</summary>
        protected virtual void OnDateClicked(DateTime date)
        {
            SelectedDate = date;
            DateClicked?.Invoke(this, new DateTimeEventArgs(date));
            var command = DateCommand;
            if (command != null && command.CanExecute(date))
                command.Execute(date);
        }

        private static DateTime FirstOfMonth(DateTime date)
        {
            return new DateTime(date.Year, date.Month, 1);
        }

        private static void Rebuild(BindableObject bindable, object oldValue, object newValue)
        {
            ((Calendar)bindable).Build();
        }

        private static void Repaint(BindableObject bindable, object oldValue, object newValue)
        {
            ((Calendar)bindable).Paint();
        }

        private static void OnSpecialDatesChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var calendar = (Calendar)bindable;
            if (oldValue is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= calendar.OnSpecialDatesCollectionChanged;
            if (newValue is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += calendar.OnSpecialDatesCollectionChanged;
            calendar.Paint();
        }

        private void OnSpecialDatesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Paint();
        }

        /// <summary>Lays out the month of StartDate: title, weekday names, one button per day.</summary>
        private void Build()
        {
            if (_days == null)
                return;
            var culture = CultureInfo.CurrentCulture;
            var first = FirstOfMonth(StartDate);
            _title.Text = culture.TextInfo.ToTitleCase(first.ToString("MMMM yyyy", culture));
            _title.FontAttributes = TitleLabelFontAttributes;
            _left.TextColor = TitleLeftArrowTextColor;
            _right.TextColor = TitleRightArrowTextColor;

            _days.Children.Clear();
            _days.RowDefinitions.Clear();
            _buttons.Clear();
            for (var c = 0; c < 7; c++)
            {
                var day = (DayOfWeek)(((int)StartDay + c) % 7);
                _days.Children.Add(new Label { Text = culture.DateTimeFormat.GetAbbreviatedDayName(day), HorizontalTextAlignment = TextAlignment.Center }, c, 0);
            }
            var offset = ((int)first.DayOfWeek - (int)StartDay + 7) % 7;
            var count = DateTime.DaysInMonth(first.Year, first.Month);
            // Only the days of StartDate's month get buttons, so cells before the 1st and after
            // the last stay empty and the grid has four to six day rows;
            // XamForms.Controls.Calendar also fills those cells with days of the neighbouring
            // months.
            for (var d = 0; d < count; d++)
            {
                var date = first.AddDays(d);
                var cell = offset + d;
                var button = new Button
                {
                    Text = date.Day.ToString(culture),
                    AutomationId = date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                    Padding = 0
                };
                button.Clicked += (s, e) => OnDateClicked(date);
                _buttons[date] = button;
                _days.Children.Add(button, cell % 7, cell / 7 + 1);
            }
            Paint();
        }

        /// <summary>Colours the day buttons: plain, then special dates in their colours, then the selection border.</summary>
        private void Paint()
        {
            if (_days == null)
                return;
            var special = (SpecialDates ?? new List<SpecialDate>()).Where(s => s != null).ToList();
            foreach (var pair in _buttons)
            {
                var button = pair.Value;
                button.BackgroundColor = Color.Transparent;
                button.TextColor = Color.Default;
                button.BorderColor = Color.Transparent;
                button.BorderWidth = 0;
                var mark = special.LastOrDefault(s => s.Date.Date == pair.Key);
                if (mark != null)
                {
                    if (mark.BackgroundColor != Color.Default)
                        button.BackgroundColor = mark.BackgroundColor;
                    if (mark.TextColor != Color.Default)
                        button.TextColor = mark.TextColor;
                    if (mark.BorderColor != Color.Default)
                        button.BorderColor = mark.BorderColor;
                    if (mark.BorderWidth >= 0)
                        button.BorderWidth = mark.BorderWidth;
                }
                if (SelectedDate.HasValue && SelectedDate.Value.Date == pair.Key)
                {
                    button.BorderColor = SelectedBorderColor;
                    button.BorderWidth = SelectedBorderWidth;
                }
            }
        }
    }
}
