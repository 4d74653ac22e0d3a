/*
 * Defines the sqlite-net row for a weight reading: a float value with its unit, plus the shared
 * ownership, folder, sync, deletion and favourite columns. Each Boolean starts false and each
 * DateTime starts at DateTime.MinValue.
 */
using System;
using SQLite;

namespace DalvaRio.Service.AsyncOff.Models
{
    public class WeightInfo
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public float Value { get; set; }
        public string Unit { get; set; }
        public string ObjectUuid { get; set; }
        public string UserUuid { get; set; }
        public string DeviceInfo { get; set; }
        public string FolderComposition { get; set; }
        public Boolean SyncStatus { get; set; }
        public Boolean IsDeleted { get; set; }
        public Boolean Favorite { get; set; }
        public Boolean ManualImput { get; set; }
        public DateTime RegisterDate { get; set; }
        public DateTime SendDate { get; set; }
        public DateTime ReceiveDate { get; set; }
        public DateTime ImputDate { get; set; }
    }
}
