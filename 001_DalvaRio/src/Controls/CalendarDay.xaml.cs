/*
 * Builds one calendar day cell: it sets the day label, can hide the separator and center the
 * label, can tint the events area, and adds a colored bar for each of the first two marker hex
 * strings. The two small classes pair a day number with an observable list of events, and an event
 * date with a color string.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Controls
{
    public class CalendarDayItem
    {
        public int Day { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<CalendarEventItem> Events { get; set; }
    }

    public class CalendarEventItem
    {
        public DateTime Date { get; set; }
        public string Color { get; set; }
    }

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalendarDay : ContentView
    {
        /// <summary>
        /// Marker entries are hex color strings; a null or empty list adds no bars.
        /// </summary>
        public CalendarDay(string day, List<string> markers, string color = null,bool hasSeparator=true)
        {
            // Must run first so that labelDay, separator and eventsStack exist before they are set
            // below.
            InitializeComponent();

            labelDay.Text = day;
            // Without the separator, the label is centered vertically in the cell.
            if (!hasSeparator)
            {
                separator.IsVisible = false;
                labelDay.VerticalOptions=LayoutOptions.CenterAndExpand;
            }
              

            // A null color leaves the events area with its XAML background.
            if(color != null)
            {
                eventsStack.BackgroundColor = Color.FromHex(color);
            }

            if (markers!=null)
            {
                if (markers.Count > 0)
                {
                    eventsStack.Children.Add(new BoxView
                    {
                        Color = Color.FromHex(markers[0]),
                        BackgroundColor= Color.FromHex(markers[0]),
                        HeightRequest = 10,
                        Margin = new Thickness(5, 0, 5, 2),
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.Fill
                    });
                }

                // Only two bars are ever added, so a list of three colors shows just the first
                // two; this bar has a bottom margin of 3 rather than 2.
                if (markers.Count>1)
                {
                    eventsStack.Children.Add(new BoxView
                    {
                        Color = Color.FromHex(markers[1]),
                        BackgroundColor = Color.FromHex(markers[1]),
                        HeightRequest = 10,
                        Margin = new Thickness(5, 0, 5, 3),
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.Fill
                    });
                }
            }

        }
    }
}
