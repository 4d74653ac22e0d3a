// Stands in for XamForms.Controls.SpecialDate (XamForms.Controls.Calendar): a date the calendar shows in its own colours.
using System;
using Xamarin.Forms;

namespace XamForms.Controls
{
    public class SpecialDate
    {
        public SpecialDate(DateTime dateTime)
        {
            Date = dateTime;
        }

        public DateTime Date { get; }

        public Color BackgroundColor { get; set; } = Color.Default;

        public Color TextColor { get; set; } = Color.Default;

        public Color BorderColor { get; set; } = Color.Default;

        public int BorderWidth { get; set; } = -1;
    }
}
