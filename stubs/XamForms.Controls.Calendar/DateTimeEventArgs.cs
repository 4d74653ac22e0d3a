// Stands in for XamForms.Controls.DateTimeEventArgs (XamForms.Controls.Calendar): the day a DateClicked event is about.
using System;

namespace XamForms.Controls
{
    public class DateTimeEventArgs : EventArgs
    {
        public DateTimeEventArgs(DateTime dateTime)
        {
            DateTime = dateTime;
        }

        public DateTime DateTime { get; }
    }
}
