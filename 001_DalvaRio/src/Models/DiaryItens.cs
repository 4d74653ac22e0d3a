/*
 * One diary row: value, subtitle, description, color strings, sync icon and register date.
 * HasSecondaryValue is a separate flag with no code tying it to SecondValue.
 */
using System;

namespace DalvaRio.Models
{
    public class DiaryItens
    {
        public string TypeItem { get; set; }
        public string Value { get; set; }
        public string SubTitle { get; set; }
        public string Description { get; set; }
        public string Color { get; set; }
        public string SyncStatusIcon { get; set; }
        public DateTime RegisterDate { get; set; }
        public string TColor { get; set; }
        public string SecondValue { get; set; }
        public string SecondDescription { get; set; }
        public bool HasSecondaryValue { get; set; }
    }
}
