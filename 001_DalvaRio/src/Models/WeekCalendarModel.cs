/*
 * Holds a week's start date, the selected date and a tap command.
 */
using System;
using System.Windows.Input;

namespace DalvaRio.Models
{
    public class WeekCalendarModel
    {
        public DateTime StartDate { get; set; }
        public DateTime SelectedDate { get; set; }
        public ICommand TapCommand { get; set; }
    }
}
