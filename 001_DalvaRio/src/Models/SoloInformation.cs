/*
 * One measured value with its unit, register date, display color and a flag for whether it has
 * been synced.
 */
using System;
using SkiaSharp;

namespace DalvaRio.Models
{
    public class SoloInformation
    {
        public float Value { get; set; }
        public string Unit { get; set; }
        public bool Synced { get; set; }
        public DateTime RegisterDate { get; set; }
        public SKColor Color { get; set; }
    }
}
