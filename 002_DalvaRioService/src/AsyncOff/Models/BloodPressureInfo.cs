/*
 * Defines the sqlite-net row for one blood pressure reading: two float values, each with its own
 * unit, plus where and how it was taken. It also carries the ownership, sync, favourite and
 * deletion columns shared by the other reading tables.
 */
using System;
using SQLite;

namespace DalvaRio.Service.AsyncOff.Models
{
    public class BloodPressureInfo
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        /// <summary>
        /// float keeps about seven significant digits, which is enough for readings such as 120.5.
        /// </summary>
        public float SystolicValue { get; set; }
        public float DiastolicValue { get; set; }
        public string SystolicUnit { get; set; }
        public string DiastolicUnit { get; set; }
        public string MeasurementPosition { get; set; }
        public string MeasurementLocal { get; set; }
        public string ObjectUuid { get; set; }
        public string UserUuid { get; set; }
        public string DeviceInfo { get; set; }
        public string FolderComposition { get; set; }
        /// <summary>
        /// A new instance starts with every Boolean false, so a fresh row counts as unsynced, not
        /// favourite and not deleted until it is set.
        /// </summary>
        public Boolean SyncStatus { get; set; }
        public Boolean Favorite { get; set; }
        public Boolean ManualImput { get; set; }
        /// <summary>
        /// Unset DateTime properties hold DateTime.MinValue, not null, so a missing date cannot be
        /// told apart from that value.
        /// </summary>
        public DateTime RegisterDate { get; set; }
        public DateTime SendDate { get; set; }
        public DateTime ReceiveDate { get; set; }
        public DateTime ImputDate { get; set; }
        public Boolean IsDeleted { get; set; }
    }
}
