using Xamarin.Forms;

namespace DalvaRio.Controls
{
    /// <summary>
    /// List cell of the timeline: one TimeLineTemplate row bound to the cell's item.
    /// </summary>
    public class TimeLineItemCell : ViewCell
    {
        public TimeLineItemCell()
        {
            View = new TimeLineTemplate();
        }
    }
}
