/*
 * Defines the sqlite-net row for a distance value. It carries the same ownership, folder, sync and
 * deletion columns as the other measurement rows.
 */
using System;
using SQLite;

namespace DalvaRio.Service.AsyncOff.Models
{
    public class DistanceTable
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        /// <summary>
        /// This table stores a double, unlike the float values elsewhere, so it keeps about fifteen
        /// significant digits.
        /// </summary>
        public double Value { get; set; }
        public string ObjectUuid { get; set; }
        public string UserUuid { get; set; }
        public string DeviceInfo { get; set; }
        public string FolderComposition { get; set; }
        public Boolean IsDeleted { get; set; }
        public Boolean SyncStatus { get; set; }
        public Boolean ManualImput { get; set; }
        public DateTime RegisterDate { get; set; }
        public DateTime SendDate { get; set; }
        public DateTime ReceiveDate { get; set; }
        public DateTime ImputDate { get; set; }
    }
}
