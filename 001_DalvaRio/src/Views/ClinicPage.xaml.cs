/*
 * Builds the clinic page's grid of appointment-time buttons. When a ClinicPageViewModel becomes
 * the binding context, the page gives it an AddTime callback. Invoking that callback rebuilds
 * ScheduleTimeGrid from the first service calendar's schedules, four buttons per row, and each
 * button passes its schedule to the view model's TapAtHour command.
 */
using System.Linq;
using DalvaRio.Service.APIObjects;
using DalvaRio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClinicPage : ContentPage
    {
        public ClinicPage()
        {
            InitializeComponent();

        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (BindingContext is ClinicPageViewModel vm)
            {
                // The callback captures vm, so it reads the professional's schedules when it is
                // invoked, not when the context is bound.
                vm.AddTime = (() =>
                {
                    // Clearing both children and rows lets repeated calls replace the grid instead
                    // of appending new rows below the old ones.
                    ScheduleTimeGrid.Children.Clear();

                    ScheduleTimeGrid.RowDefinitions.Clear();

                    // Integer division of the index by four splits the schedules into rows; for
                    // example, ten schedules give groups of 4, 4 and 2.
                    var myPeriodList = vm.Professional.ServiceCalendars.FirstOrDefault().ServiceSchedules
                                                                      .Select((p, i) => new { Group = i / 4, Person = p })
                                                                      .GroupBy(x => x.Group, x => x.Person)
                                                                      .Select(x => x.ToArray())
                                                                      .ToArray();

                    foreach (var item in myPeriodList)
                    {
                        ScheduleTimeGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

                        // This is the index of the row just added, so each chunk goes on its own
                        // row.
                        var ScheduleTimeGridRowCount = ScheduleTimeGrid.RowDefinitions.Count - 1;

                        // j is the column within the current row and runs from 0 to at most 3.
                        var j = 0;
                        foreach (var schedule in item)
                        {
                            var hourButton = new Button
                            {
                                Text = schedule.StartTime,
                                BackgroundColor = Color.FromHex("#72B8BA"),
                                TextColor = Color.White,
                                FontAttributes = FontAttributes.Bold,
                                Command = vm.TapAtHour,
                                CommandParameter = schedule
                            };

                            ScheduleTimeGrid.Children.Add(hourButton, j, ScheduleTimeGridRowCount);

                            j++;
                        }
                    }
                });
            }
        }
    }
}
