/*
 * Defines the sqlite-net row for a health history entry. Compared with the disease row, it adds
 * IdOldComposition and IsChanged, which let an entry point to a previous composition id and mark
 * that it differs.
 */
using System;
using SQLite;

namespace DalvaRio.Service.AsyncOff.Models
{
    public class HealthHistoryTable
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string DiseaseDescription { get; set; }
        public string ObjectUuid { get; set; }
        public string UserUuid { get; set; }
        public string DeviceInfo { get; set; }
        public string FolderComposition { get; set; }
        public string IdOldComposition { get; set; }
        /// <summary>
        /// Defaults to false on a new instance, like every Boolean here.
        /// </summary>
        public Boolean IsChanged { get; set; }
        public Boolean IsDeleted { get; set; }
        public Boolean SyncStatus { get; set; }
        public Boolean ManualImput { get; set; }
        public DateTime RegisterDate { get; set; }
        public DateTime SendDate { get; set; }
        public DateTime ReceiveDate { get; set; }
        public DateTime ImputDate { get; set; }
    }
}
