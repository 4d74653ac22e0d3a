/*
 * One data sample for a list row: its amount as text, start, end and update dates, source and
 * device details.
 */
using System;
using Prism.Mvvm;
using System.Windows.Input;
using Xamarin.Forms;

namespace DalvaRio.Models
{
    public class DataGenericSampleModel
    {
        public int id { get; set; }
        public string DataAmount { get; set; }
        public DateTime StartDate { get; set; }
        public string StartDateString { get; set; }
        public DateTime EndDate { get; set; }
        public string Source { get; set; }
        public DateTime UpdateDate { get; set; }
        public string DeviceName { get; set; }
        public string DeviceManufacturer { get; set; }
        public string DeviceModel { get; set; }
        /// <summary>
        /// Assigned by whoever builds the item. The model sets none, so it stays null unless the
        /// creator fills it.
        /// </summary>
        public ICommand TapCellTrash { get; set; }
    }
}
