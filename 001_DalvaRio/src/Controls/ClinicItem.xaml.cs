/*
 * Shows a clinic's available appointment times as a grid of tappable tiles. When there are no
 * times but a next date exists, it shows a single button for that date instead. Bindable
 * properties supply the data and the two commands, and OnPropertyChanged watches them to rebuild
 * the grid with LoadTimes or ShowNextSchedule, or to clear it. Only the first element of
 * ScheduleList is ever read. Both builders clear the grid's children and rows first, so each
 * change replaces the previous content rather than adding to it.
 */
using FFImageLoading.Transformations;
using DalvaRio.Models;
using DalvaRio.Service.APIObjects;
using DalvaRio.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClinicItem : ContentView
    {
        public ClinicItem()
        {
            InitializeComponent();
        }

        #region Properties
        /// <summary>
        /// Only the first element is read; its ServiceSchedules become the tiles and its
        /// NextSchedule feeds the fallback button.
        /// </summary>
        public List<ScheduleTime> ScheduleList
        {
            get => (List<ScheduleTime>)GetValue(ScheduleListProperty);
            set => SetValue(ScheduleListProperty, value);
        }
        public static BindableProperty ScheduleListProperty =
            BindableProperty.Create("ScheduleList", typeof(List<ScheduleTime>), typeof(List<ScheduleTime>), null, BindingMode.OneWay, null, null, null, null, null);
        /// <summary>
        /// Not shown directly; it is copied into each tile's ScheduleParameter.
        /// </summary>
        public Schedule TheSchedule
        {
            get => (Schedule)GetValue(TheScheduleProperty);
            set => SetValue(TheScheduleProperty, value);
        }
        public static BindableProperty TheScheduleProperty =
            BindableProperty.Create("TheSchedule", typeof(apiSchedule), typeof(apiSchedule), null, BindingMode.OneWay, null, null, null, null, null);

        /// <summary>
        /// Run when a time tile is tapped, with that tile's ScheduleParameter as parameter.
        /// </summary>
        public ICommand TapCommand
        {
            get => (ICommand)GetValue(TapCommandProperty);
            set => SetValue(TapCommandProperty, value);
        }
        public static BindableProperty TapCommandProperty =
            BindableProperty.Create("TapCommand", typeof(ICommand), typeof(ICommand), null, BindingMode.OneWay, null, null, null, null, null);

        /// <summary>
        /// Run by the next-schedule button, with the raw NextSchedule value as parameter.
        /// </summary>
        public ICommand TapNextSchedule
        {
            get => (ICommand)GetValue(TapNextScheduleProperty);
            set => SetValue(TapNextScheduleProperty, value);
        }
        public static BindableProperty TapNextScheduleProperty =
            BindableProperty.Create("TapNextSchedule", typeof(ICommand), typeof(ICommand), null, BindingMode.OneWay, null, null, null, null, null);
        #endregion

        /// <summary>
        /// The names compared below must match the names given to BindableProperty.Create, because
        /// those are the names this override receives.
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // A list with no times clears the tiles of the previous one.
            if (propertyName == "ScheduleList" && ScheduleList != null)
                if (ScheduleList.FirstOrDefault()?.ServiceSchedules.Count > 0)
                    LoadTimes();
                else
                    ScheduleTimeGrid.Children.Clear();
            // Each tile keeps the command it had when it was built, so a TapCommand that arrives
            // after ScheduleList needs the tiles rebuilt. Otherwise they would keep the old or
            // null command.
            if (propertyName == "TapCommand" && ScheduleList != null)
                if (ScheduleList.FirstOrDefault()?.ServiceSchedules.Count > 0)
                    LoadTimes();
            // If the list is empty, FirstOrDefault() is null and null == 0 is false, so the second
            // FirstOrDefault().NextSchedule is never evaluated.
            if ((propertyName == "TapNextSchedule" || propertyName == "ScheduleList") && ScheduleList != null)
                if (ScheduleList.FirstOrDefault()?.ServiceSchedules.Count == 0 && ScheduleList.FirstOrDefault().NextSchedule != null)
                    ShowNextSchedule();

        }


        #region Methods

        /// <summary>
        /// Expects ScheduleList to have a first element; an empty list throws here. Callers in this
        /// class check that first.
        /// </summary>
        public void LoadTimes()
        {
            ScheduleTimeGrid.Children.Clear();
            ScheduleTimeGrid.RowDefinitions.Clear();

            // Pairs each time with its position so the next query can split them by index.
            var times = ScheduleList.FirstOrDefault().ServiceSchedules
                        .Select((p, i) => new { p, i });

            // Integer division by 4 makes rows of at most four times, so 10 times give groups of
            // 4, 4 and 2, which is three rows.
            var times2 = from x in times
                         group x.p by x.i / 4 into g
                         select g.ToArray();

            foreach (var n in times2)
            {
                ScheduleTimeGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                // The row just added, so each group fills the newest row.
                var row = ScheduleTimeGrid.RowDefinitions.Count - 1;

                // Column counter that restarts at 0 for every row, reaching at most 3.
                int ii = 0;
                foreach (var i in n)
                {
                    // Bundles the tapped time, the schedule and the first ScheduleTime into one
                    // parameter for TapCommand.
                    var p = new ScheduleParameter();
                    p.TheScheduleDurationParameter = i;
                    p.TheScheduleParameter = this.TheSchedule;
                    p.TheScheduleTimes = ScheduleList.FirstOrDefault();
                    var container = new Grid()
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        GestureRecognizers =
                             {
                             new TapGestureRecognizer     {
                                 // Captured now, which is why a later TapCommand change calls
                                 // LoadTimes again.
                                 Command = TapCommand,
                                 CommandParameter = p,
                             }
                         },
                        Children ={
                            { new Image{
                                // The image and label share cell 0,0, so the time text sits on top
                                // of the background.
                                Source="timebg.png",
                                Aspect= Aspect.AspectFit,
                                HorizontalOptions= LayoutOptions.FillAndExpand,
                                HeightRequest=40,
                            }, 0, 0 },
                            { new Label {
                                Text = i.StartTime,
                                FontFamily=Device.RuntimePlatform == Device.Android ? "CarnasBold.otf#Carnas-Bold" : "Carnas-Bold",
                                HorizontalOptions= LayoutOptions.CenterAndExpand,
                                VerticalOptions= LayoutOptions.CenterAndExpand,
                                FontSize=13,
                            }, 0, 0 }
                        }
                    };
                    ScheduleTimeGrid.Children.Add(container, ii, row);
                    ii++;
                }
            }
        }


        /// <summary>
        /// Called only when the first ScheduleTime has no times and a non-null NextSchedule.
        /// </summary>
        public void ShowNextSchedule()
        {
            this.ScheduleTimeGrid.HorizontalOptions = LayoutOptions.CenterAndExpand;

            ScheduleTimeGrid.Children.Clear();
            ScheduleTimeGrid.RowDefinitions.Clear();
            // Columns are cleared as well, and a single star column is added, so the button takes
            // the whole width.
            ScheduleTimeGrid.ColumnDefinitions.Clear();

            ScheduleTimeGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            ScheduleTimeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var time = ScheduleList.FirstOrDefault().NextSchedule;
            // The DayOfWeek value (Sunday 0 to Saturday 6) becomes the weekday name. The
            // "dd/MM/yyyy" format puts the day before the month.
            var day = ClinicsTabbedPageViewModel.DayToString((int)Convert.ToDateTime(time).DayOfWeek) + " - " + Convert.ToDateTime(time).ToString("dd/MM/yyyy");
            var d = DeviceDisplay.MainDisplayInfo;
            // The button passes the unconverted NextSchedule value to TapNextSchedule, not the
            // parsed date.
            var nextDate = new Button
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Command = TapNextSchedule,
                CommandParameter = time,
                HeightRequest = 37,
                Text = "Próximo Horário: " + day,
                BackgroundColor = Color.FromHex("#1da7b7"),
                TextColor = Color.White,
                FontFamily = Device.RuntimePlatform == Device.Android ? "Carnas.otf#Carnas" : "Carnas",
                CornerRadius = Device.RuntimePlatform == Device.iOS ? 18 : 25,
                FontSize = 13
            };
            // The button is the grid's only child, in row 0 and column 0.
            ScheduleTimeGrid.Children.Add(nextDate, 0, 0);
        }
        #endregion
    }
}
