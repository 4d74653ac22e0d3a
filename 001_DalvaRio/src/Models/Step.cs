/*
 * Whole-number step count with a distance and a date, held in public fields rather than
 * properties.
 */
using System;
namespace DalvaRio.Models
{
    public class Step
    {
        public long Value;
        public float Distance;
        public DateTime RegisterDate;
    }
}
