using System;
using SQLite;

namespace DalvaRio.Service.AsyncOff.Models
{
    /// <summary>
    /// Defines the sqlite-net row for a heart rate reading: a float value with a unit and a
    /// HeartRateType string, plus the shared ownership, sync, favourite and deletion columns.
    /// </summary>
    public class HeartRateInfo
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public float Value { get; set; }
        public string Unit { get; set; }
        public string HeartRateType { get; set; }
        public string ObjectUuid { get; set; }
        public string UserUuid { get; set; }
        public string DeviceInfo { get; set; }
        public string FolderComposition { get; set; }
        public DateTime RegisterDate { get; set; }
        public DateTime SendDate { get; set; }
        public DateTime ReceiveDate { get; set; }
        public DateTime ImputDate { get; set; }
        public Boolean ManualImput { get; set; }
        public Boolean SyncStatus { get; set; }
        public Boolean Favorite { get; set; }
        public Boolean IsDeleted { get; set; }
    }
}
