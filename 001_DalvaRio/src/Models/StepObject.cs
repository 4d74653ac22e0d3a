/*
 * Step value stored as a float, with a start date and a register date.
 */
using System;
namespace DalvaRio.Models
{
    public class StepObject
    {
        public float Value { get; set; }
        public DateTime RegisterDate { get; set; }
        public DateTime StartDate { get; set; }
    }
}
