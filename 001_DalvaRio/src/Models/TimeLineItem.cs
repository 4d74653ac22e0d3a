/*
 * Display record for one timeline entry: text, date and time, status, colors, a completion flag,
 * month-header data and a tap command. Detail is typed as object, so readers must cast it to
 * whatever type was stored there.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace DalvaRio.Models
{
    public class TimeLineItem
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTime Date { get; set; }
        public string Status { get; set; }
        public bool IsMonthFirst { get; set; }
        public string MonthResumedName { get; set; }
        public string Time { get; set; }
        public Color Color { get; set; }
        public bool Completed { get; set; }
        public object Detail { get; set; }
        public Color FirstLineColor { get; set; }
        public ICommand RedirectAction { get; set; }
    }
}
