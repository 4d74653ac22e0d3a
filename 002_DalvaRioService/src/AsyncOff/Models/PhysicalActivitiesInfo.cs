/*
 * Defines the sqlite-net row for a physical activity entry. It holds a float value and activity
 * name, plus distance and calories as strings with separate unit strings. It also carries the
 * shared ownership, sync, favourite and deletion columns.
 */
using System;

using SQLite;

namespace DalvaRio.Service.AsyncOff.Models
{
    public class PhysicalActivitiesInfo
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public float ActivityValue { get; set; }
        public string Activity { get; set; }
        /// <summary>
        /// Stored as text, so arithmetic on distance or calories needs parsing first.
        /// </summary>
        public string PhysicalActivityAmountDistance { get; set; }
        public string PhysicalActivityAmountDistanceUnit { get; set; }
        public string SpentCalories { get; set; }
        public string CaloriesUnit { get; set; }
        public string ObjectUuid { get; set; }
        public string UserUuid {get; set;}
        public string DeviceInfo { get; set; }
        public string FolderComposition { get; set; }
        public Boolean SyncStatus { get; set; }
        public Boolean Favorite { get; set; }
        public Boolean ManualImput { get; set; }
        public Boolean IsDeleted { get; set; }
        /// <summary>
        /// This table's date column is PhysicalActivityRegisterDate, not RegisterDate, so queries
        /// shared with other tables must use this name.
        /// </summary>
        public DateTime PhysicalActivityRegisterDate { get; set; }
        public DateTime SendDate { get; set; }
        public DateTime ReceiveDate { get; set; }
        public DateTime ImputDate { get; set; }
    }
}
