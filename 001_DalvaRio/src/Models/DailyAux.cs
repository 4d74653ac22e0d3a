/*
 * Pairs a date with a numeric quantity and a description.
 */
using System;

namespace DalvaRio.Models
{
    public class DailyAux
    {
        public DateTime Date { get; set; }
        public double Quantity { get; set; }
        public string Description { get; set; }
    }
}
