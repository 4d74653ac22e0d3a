/*
 * Defines the sqlite-net row holding a user's blood type as free text. It carries the same
 * ownership, folder, sync and deletion columns as the allergy and disease rows.
 */
using System;
using SQLite;

namespace DalvaRio.Service.AsyncOff.Models
{
    public class BloodType
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        /// <summary>
        /// Any string is accepted; the table enforces no fixed set of values.
        /// </summary>
        public string Blood { get; set; }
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
