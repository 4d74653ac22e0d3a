/*
 * Defines the sqlite-net row for an ethnicity value kept as text. It has no ObjectUuid,
 * FolderComposition or IsDeleted columns, so code written for the other tables cannot flag or file
 * these rows the same way.
 */
using System;
using SQLite;

namespace DalvaRio.Service.AsyncOff.Models
{
    public class EthnicityTable
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Value { get; set; }
        public string UserUuid { get; set; }
        public string DeviceInfo { get; set; }
        public Boolean SyncStatus { get; set; }
        public Boolean ManualImput { get; set; }
        public DateTime RegisterDate { get; set; }
        public DateTime SendDate { get; set; }
        public DateTime ReceiveDate { get; set; }
        public DateTime ImputDate { get; set; }
    }
}
