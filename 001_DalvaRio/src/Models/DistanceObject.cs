/*
 * A distance value with its register and start dates.
 */
using System;

namespace DalvaRio.Models
{
    public class DistanceObject
    {
        public double Value { get; set; }
        public DateTime RegisterDate { get; set; }
        public DateTime StartDate { get; set; }
    }
}
