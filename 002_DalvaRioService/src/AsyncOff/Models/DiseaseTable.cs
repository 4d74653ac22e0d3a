/*
 * Defines the sqlite-net row for a disease entry kept as free text. It carries the ownership,
 * folder, sync and deletion columns shared by the allergy and blood type rows.
 */
using System;
using SQLite;

namespace DalvaRio.Service.AsyncOff.Models
{
    public class DiseaseTable
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string DiseaseDescription { get; set; }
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
