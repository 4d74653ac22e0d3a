using System;
using SQLite;

namespace DalvaRio.Service.AsyncOff.Models
{
    /// <summary>
    /// Defines the sqlite-net row for a temperature reading: a float value with its unit, plus the
    /// shared ownership, folder, sync, favourite and deletion columns. Unset dates hold
    /// DateTime.MinValue.
    /// </summary>
    public class TemperatureInfo
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public float Value { get; set; }
        public string Unit { get; set; }
        public string ObjectUuid { get; set; }
        public string UserUuid { get; set; }
        public string DeviceInfo { get; set; }
        public string FolderComposition { get; set; }
        public DateTime RegisterDate { get; set; }
        public DateTime SendDate { get; set; }
        public DateTime ReceiveDate { get; set; }
        public DateTime ImputDate { get; set; }
        public Boolean SyncStatus { get; set; }
        public Boolean Favorite { get; set; }
        public Boolean ManualImput { get; set; }
        public Boolean IsDeleted { get; set; }
    }
}
