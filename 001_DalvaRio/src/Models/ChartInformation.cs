/*
 * Holds one chart series: a title, its list of data points, a SkiaSharp color and the value range.
 * MinValue uses a plain backing field and does no checks, like the auto-properties.
 */
using SkiaSharp;
using System.Collections.Generic;

namespace DalvaRio.Models
{
    public class ChartInformation
    {
        public string InformationTitle { get; set; }
        public List<SoloInformation> Informations { get; set; }
        public SKColor Color { get; set; }
        public float MaxValue { get; set; }

        private float _minValue;

        public float MinValue
        {
            get
            {
                return _minValue;
            }
            set
            {
                _minValue = value;
            }
        }
    }
}
