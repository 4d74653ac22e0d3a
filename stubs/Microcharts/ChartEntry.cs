// Stands in for Microcharts.ChartEntry (Microcharts): one value of a chart, with its labels and colour.
using SkiaSharp;

namespace Microcharts
{
    public class ChartEntry
    {
        public ChartEntry(float value)
        {
            Value = value;
        }

        public float Value { get; }

        /// <summary>Written under the entry.</summary>
        public string Label { get; set; }

        /// <summary>Written over the entry.</summary>
        public string ValueLabel { get; set; }

        public SKColor Color { get; set; } = SKColors.Black;

        public SKColor TextColor { get; set; } = SKColors.Gray;
    }
}
