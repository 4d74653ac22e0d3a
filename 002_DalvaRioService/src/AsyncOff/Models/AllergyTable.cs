/*
 * Defines the sqlite-net row for allergy entries. Each public property becomes a column of the
 * same name, and the class name is the default table name. A deletion is a flag on the row, not a
 * removed row.
 */
using System;
using SQLite;

namespace DalvaRio.Service.AsyncOff.Models
{
    public class AllergyTable
    {
        /// <summary>
        /// Id stays 0 on a new instance until the connection inserts it and writes the generated
        /// key back.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string AllergyDescription { get; set; }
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
