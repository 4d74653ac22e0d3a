/*
 * Defines the sqlite-net row for a sleep entry: a float value with a unit and a SleepQuality
 * string, plus the shared ownership, sync, favourite and deletion columns.
 */
using System;
using SQLite;

namespace DalvaRio.Service.AsyncOff.Models
{
    public class SleepInfo
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public float Value { get; set; }
        public string Unit { get; set; }
        public string ObjectUuid { get; set; }
        public string UserUuid { get; set; }
        public string SleepQuality { get; set; }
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
