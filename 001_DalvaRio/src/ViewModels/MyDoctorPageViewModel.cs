/*
 * Backs a doctor-messages page that has a strip of three weeks and a list of messages. The
 * constructor fills Items through RefreshList with three fixed messages. It adds week entries
 * starting seven days before the current time, at it, and seven days after it, each given
 * TapCommand. A tap passes a day-of-month number, and TapCommand turns it into an offset from the
 * Sunday that starts SelectedWeek and reports that offset through ChangeSelector.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using DalvaRio.Models;
using Prism.Navigation;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    public class MyDoctorPageViewModel : ViewModelBase
    {
        public ObservableCollection<WeekCalendarModel> AllWeeks { get; set; }
        public ObservableCollection<MyDoctorMessage> Items { get; set; }
        public WeekCalendarModel SelectedWeek { get; set; }
        /// <summary>
        /// Assigned from outside; TapCommand invokes it with the computed offset, so it and
        /// SelectedWeek must be set before any tap.
        /// </summary>
        public Action<int> ChangeSelector;
        
        string _monthName;
        /// <summary>
        /// Date part only, while the week start dates use DateTime.Now with its time of day.
        /// </summary>
        DateTime _todayDate = DateTime.Now.Date;
        
        public MyDoctorPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            AllWeeks = new ObservableCollection<WeekCalendarModel>();
            Items = new ObservableCollection<MyDoctorMessage>();
            
            RefreshList(TodayDate);
            
            // Each entry reads TapCommand, which returns a new Command instance on every read.
            AllWeeks.Add(new WeekCalendarModel
            {
                StartDate = DateTime.Now.AddDays(-7),
                TapCommand = TapCommand
            });
            AllWeeks.Add(new WeekCalendarModel
            {
                StartDate = DateTime.Now,
                TapCommand = TapCommand
            });
            AllWeeks.Add(new WeekCalendarModel
            {
                StartDate = DateTime.Now.AddDays(7),
                TapCommand = TapCommand
            });
        }

        public int DayPosition { get; set; }

        /// <summary>
        /// The parameter must be a boxed int holding a day of the month; any other type fails the
        /// cast.
        /// </summary>
        public ICommand TapCommand => new Command((value) =>
        {
            var gotoDay = (int)value;
            var firstDayOfMonth = 0;
            // DayOfWeek counts Sunday as 0, so this steps back to the Sunday on or before
            // StartDate; when StartDate is itself Sunday, the else branch uses it directly.
            var firstDayOfWeek = SelectedWeek.StartDate.AddDays(-(int)SelectedWeek.StartDate.DayOfWeek);
            if (SelectedWeek.StartDate.DayOfWeek > 0)
            {
                firstDayOfMonth = firstDayOfWeek.Day;
            }
            else
            {
                firstDayOfMonth = SelectedWeek.StartDate.Day;
                firstDayOfWeek = SelectedWeek.StartDate;
            }

            // A day number below the week's first day means the tapped day falls in the following
            // month. For example, a week starting on day 30 of a 31-day month with gotoDay 2 gives
            // 30 to 2 of the next month, an offset of 3. Otherwise it is a plain difference: start
            // 9 and gotoDay 11 give 2.
            if (gotoDay < firstDayOfMonth)
            {
                var dataInicial = new DateTime(firstDayOfWeek.Year, firstDayOfWeek.Month, firstDayOfMonth);
                var nextMonth = firstDayOfWeek.AddMonths(1);
                var dataFinal = new DateTime(nextMonth.Year, nextMonth.Month, gotoDay);
                DayPosition = (int)(dataFinal - dataInicial).TotalDays;
            }
            else
            {
                DayPosition = gotoDay - firstDayOfMonth;
            }

            ChangeSelector.Invoke(DayPosition);
        });

        /// <summary>
        /// Clears first, so each call leaves exactly three messages.
        /// </summary>
        public void RefreshList(DateTime date)
        {
            Items.Clear();
            Items.Add(new MyDoctorMessage
            {
                Image = "DefaultImageProfile",
                Title = "Bem vinda ao My",
                Description = "Olá, eu sou o Dr. Ricardo e irei acompanhar todo seu processo de tratamento. Sabemos que tudo ainda é novo pra você."
            });
            Items.Add(new MyDoctorMessage
            {
                Image = "DefaultImageProfile",
                Title = "Bem vinda ao My",
                Description = "Olá, eu sou o Dr. Ricardo e irei acompanhar todo seu processo de tratamento. Sabemos que tudo ainda é novo pra você."
            });
            Items.Add(new MyDoctorMessage
            {
                Image = "DefaultImageProfile",
                Title = "Bem vinda ao My",
                Description = "Olá, eu sou o Dr. Ricardo e irei acompanhar todo seu processo de tratamento. Sabemos que tudo ainda é novo pra você."
            });
        }

        public string MonthName
        {
            get => _monthName;
            set => SetProperty(ref _monthName, value);
        }
        public DateTime TodayDate
        {
            get => _todayDate;
            set => SetProperty(ref _todayDate, value);
        }
    }
}
