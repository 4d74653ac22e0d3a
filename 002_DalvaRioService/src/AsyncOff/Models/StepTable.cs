/*
 * Defines the sqlite-net row for step counts: float step and distance values with a unit, plus an
 * InfoSensor string and the sync and favourite flags.
 */
using System;

using SQLite;

namespace DalvaRio.Service.AsyncOff.Models
{
    /// <summary>
    /// This row has no IsDeleted column, so removal cannot be flagged here the way it is on the
    /// other measurement rows.
    /// </summary>
    public class StepTable
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public float StepValue { get; set; }
        public float StepDistance { get; set; }
        public string StepUnit { get; set; }
        public string ObjectUuid { get; set; }
        public string UserUuid { get; set; }
        public string DeviceInfo { get; set; }
        public string FolderComposition { get; set; }
        public string InfoSensor { get; set; }
        public DateTime RegisterDate { get; set; }
        public DateTime SendDate { get; set; }
        public DateTime ReceiveDate { get; set; }
        public DateTime ImputDate { get; set; }
        public Boolean SyncStatus { get; set; }
        public Boolean ManualImput { get; set; }
        public Boolean Favorite { get; set; }
    }
}
