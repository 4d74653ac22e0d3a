// Stands in for Microcharts.Entry (the older name of ChartEntry in Microcharts), which the app still uses.
namespace Microcharts
{
    public class Entry : ChartEntry
    {
        public Entry(float value)
            : base(value)
        {
        }
    }
}
