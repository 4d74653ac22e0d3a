/*
 * Draws a clinic's bookable time slots as a grid of tappable tiles, or, when there are none, a
 * single button offering the next available date. The work is driven from OnPropertyChanged as the
 * bindable properties are set, and only the first ScheduleTime in ScheduleList is read. LoadTimes
 * and ShowNextSchedule each clear ScheduleTimeGrid before rebuilding it, so repeated changes
 * replace the content rather than adding to it.
 */
using DalvaRio.Models;
using DalvaRio.Service.APIObjects;
using DalvaRio.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AllClinicsItem : ContentView
    {

        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // With an empty list, FirstOrDefault() yields null, the lifted comparison is false,
            // and control falls to the clearing branch below.
            if (propertyName == "ScheduleList" && ScheduleList != null && ScheduleList.FirstOrDefault()?.ServiceSchedules.Count > 0)
            {
                LoadTimes();                               
            }
            // A list with no slots clears the slots of the previous one.
            else if (propertyName == "ScheduleList" && ScheduleList != null)
                ScheduleTimeGrid.Children.Clear();
            // Each tile's tap recognizer captures TapCommand when the tile is created, so the
            // tiles are rebuilt whenever the command changes, whatever order the bindings arrive
            // in.
            if(propertyName == "TapCommand" && ScheduleList != null && ScheduleList.FirstOrDefault()?.ServiceSchedules.Count > 0)
            {
                LoadTimes();
            }
            // The button is shown only when the first entry has zero slots and a NextSchedule. It
            // is re-checked on TapNextSchedule changes, so the button gets the current command.
            if((propertyName == "TapNextSchedule" || propertyName == "ScheduleList") && ScheduleList != null && ScheduleList.FirstOrDefault()?.ServiceSchedules.Count == 0 && ScheduleList.FirstOrDefault().NextSchedule != null)
            {
                ShowNextSchedule();
            }
        }
       
        /// <summary>
        /// Each property defaults to a two-way binding and has no default value, so it stays null
        /// until bound.
        /// </summary>
        public static BindableProperty ScheduleListProperty = BindableProperty.Create("ScheduleList", typeof(List<ScheduleTime>), typeof(List<ScheduleTime>), null, BindingMode.TwoWay);
        public List<ScheduleTime> ScheduleList
        {
            get { return (List<ScheduleTime>)this.GetValue(ScheduleListProperty); }
            set { SetValue(ScheduleListProperty, value); }
        }
        public static BindableProperty TapCommandProperty = BindableProperty.Create("TapCommand", typeof(ICommand), typeof(ICommand), null, BindingMode.TwoWay);
        public ICommand TapCommand
        {
            get { return (ICommand)this.GetValue(TapCommandProperty); }
            set { SetValue(TapCommandProperty, value); }
        }
        public static BindableProperty TapNextScheduleProperty = BindableProperty.Create("TapNextSchedule", typeof(ICommand), typeof(ICommand), null, BindingMode.TwoWay);
        public ICommand TapNextSchedule
        {
            get { return (ICommand)this.GetValue(TapNextScheduleProperty); }
            set { SetValue(TapNextScheduleProperty, value); }
        }
        public static BindableProperty TheScheduleProperty = BindableProperty.Create("TheSchedule", typeof(apiSchedule), typeof(apiSchedule), null, BindingMode.TwoWay);
        public Schedule TheSchedule
        {
            get { return (Schedule)this.GetValue(TheScheduleProperty); }
            set { SetValue(TheScheduleProperty, value); }
        }
       

        public AllClinicsItem()
        {
            InitializeComponent();
        }
        public void LoadTimes()
        {
            ScheduleTimeGrid.Children.Clear();
            ScheduleTimeGrid.RowDefinitions.Clear();

            // Splits the slots by index into rows of four. For example, 10 slots give indices 0–3
            // as group 0, 4–7 as group 1, and 8–9 as group 2, which makes rows of 4, 4 and 2
            // tiles.
            var series = ScheduleList.FirstOrDefault().ServiceSchedules.Select((p, i) => new { Group = i / 4, Person = p }).GroupBy(x => x.Group, x => x.Person).Select(g => g.ToArray()).ToArray();

            foreach ( var times in series)
            {
                ScheduleTimeGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                // This is the row index of the row just added; idxy then gives each tile in the
                // row a column from 0 to 3.
                var idx = ScheduleTimeGrid.RowDefinitions.Count-1;
                int idxy = 0;
                foreach (ScheduleDuration schedule in times)
                {
                    // The command parameter bundles the tapped slot, TheSchedule and the
                    // ScheduleTime it came from, so the command receives all three in one object.
                    var scheduleParameter = new ScheduleParameter();

                    scheduleParameter.TheScheduleDurationParameter = schedule;
                    scheduleParameter.TheScheduleParameter = TheSchedule;
                    scheduleParameter.TheScheduleTimes = ScheduleList.FirstOrDefault();

                    Grid myGrid = new Grid()
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                    };

                    myGrid.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = TapCommand,
                        CommandParameter = scheduleParameter
                    });

                    // The background image and the label share cell 0,0 of the tile's own grid, so
                    // the start time is drawn on top of the image.
                    myGrid.Children.Add(new Image
                    {
                        Source = "timebg.png",
                        Aspect = Aspect.AspectFit,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        HeightRequest = 40,
                    }, 0, 0);

                    myGrid.Children.Add(new Label()
                    {
                        Text = schedule.StartTime,
                        FontFamily = Device.RuntimePlatform == "Android" ? "CarnasBold.otf#Carnas-Bold" : "Carnas-Bold",
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        FontSize = 13,
                    }, 0, 0);

                                                            
                    // The tile is placed at column idxy and row idx of the outer grid.
                    ScheduleTimeGrid.Children.Add(myGrid, idxy, idx);

                    idxy += 1;
                }

            }
        }
        public void ShowNextSchedule()
        {
            ScheduleTimeGrid.Children.Clear();
            ScheduleTimeGrid.RowDefinitions.Clear();
            // Column definitions are reset to one star column, so the single button spans the full
            // width.
            ScheduleTimeGrid.ColumnDefinitions.Clear();

            ScheduleTimeGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

            ScheduleTimeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var nextDate = ScheduleList.FirstOrDefault().NextSchedule;
            // Builds a day name from the DayOfWeek number (Sunday is 0) via DayToString, then adds
            // " - " and the date as dd/MM/yyyy.
            var nextDateFormat= ClinicsTabbedPageViewModel.DayToString((int)Convert.ToDateTime(nextDate).DayOfWeek) + " - " + Convert.ToDateTime(nextDate).ToString("dd/MM/yyyy");

            ScheduleTimeGrid.Children.Add(new Button
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 37,
                Command = TapNextSchedule,
                CommandParameter = nextDate,
                Text = "Próximo Horário: " + nextDateFormat,
                BackgroundColor = Color.FromHex("#1da7b7"),
                TextColor = Color.White,
                FontFamily = Device.RuntimePlatform == "Android" ? "Carnas.otf#Carnas" : "Carnas",
                CornerRadius = Device.RuntimePlatform == "iOS" ? 18 : 25,
                FontSize = 13

            }, 0, 0);
        }
    }
}
