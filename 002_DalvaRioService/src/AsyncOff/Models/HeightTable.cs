/*
 * Defines the sqlite-net row for a height entry. It carries the shared ownership, folder, sync and
 * deletion columns.
 */
using System;
using SQLite;

namespace DalvaRio.Service.AsyncOff.Models
{
    public class HeightTable
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        /// <summary>
        /// Value is stored as a string, so numeric comparisons or sorting need parsing first; for
        /// example, "180" sorts before "90" as text.
        /// </summary>
        public string Value { get; set; }
        public string Unit { get; set; }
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
