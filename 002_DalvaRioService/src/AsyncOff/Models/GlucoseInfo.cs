/*
 * Defines the sqlite-net row for a glucose reading: a float value, its unit and a text
 * CalorificIntake, plus the shared ownership, sync, favourite and deletion columns.
 */
using System;
using SQLite;

namespace DalvaRio.Service.AsyncOff.Models
{
    public class GlucoseInfo
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public float Value { get; set; }
        public string Unit { get; set; }
        public string CalorificIntake { get; set; }
        public string ObjectUuid { get; set; }
        public string UserUuid { get; set; }
        public string DeviceInfo { get; set; }
        public string FolderComposition { get; set; }
        public DateTime RegisterDate { get; set; }
        public DateTime SendDate { get; set; }
        public DateTime ReceiveDate { get; set; }
        public DateTime ImputDate { get; set; }
        /// <summary>
        /// In this table the manual-entry column is named ManuaImput, not the ManualImput used in
        /// the sibling tables, so code shared across tables must use this spelling here.
        /// </summary>
        public Boolean ManuaImput { get; set; }
        public Boolean Favorite { get; set; }
        public Boolean SyncStatus { get; set; }
        public Boolean IsDeleted { get; set; }
    }
}
