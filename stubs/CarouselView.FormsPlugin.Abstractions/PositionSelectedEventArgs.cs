// Stands in for CarouselView.FormsPlugin.Abstractions.PositionSelectedEventArgs (CarouselView.FormsPlugin): the page now shown.
using System;

namespace CarouselView.FormsPlugin.Abstractions
{
    public class PositionSelectedEventArgs : EventArgs
    {
        public PositionSelectedEventArgs(int newValue)
        {
            NewValue = newValue;
        }

        public int NewValue { get; }
    }
}
