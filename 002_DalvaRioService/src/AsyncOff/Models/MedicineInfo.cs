/*
 * Defines the sqlite-net row for a medicine entry: a name, two register strings and a start date,
 * plus the ownership, sync, favourite and deletion columns.
 */
using System;
using SQLite;

namespace DalvaRio.Service.AsyncOff.Models
{
    public class MedicineInfo
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Name { get; set; }
        public string ObjectUuid { get; set; }
        public string UserUuid { get; set; }
        public string FolderComposition { get; set; }
        public string DeviceInfo { get; set; }
        public string AnvisaRegister { get; set; }
        public string AnvisaProcess { get; set; }
        public DateTime StartDateConsumeMedicine { get; set; }
        public DateTime RegisterDate { get; set; }
        public DateTime SendDate { get; set; }
        public DateTime ReceiveDate { get; set; }
        public DateTime ImputDate { get; set; }
        public Boolean SyncStatus { get; set; }
        public Boolean Favorite { get; set; }
        /// <summary>
        /// In this table the manual-entry flag is named Manual, not ManualImput, so code shared
        /// across tables must use this name here.
        /// </summary>
        public Boolean Manual { get; set; }
        public Boolean IsDeleted { get; set; }
    }
}
