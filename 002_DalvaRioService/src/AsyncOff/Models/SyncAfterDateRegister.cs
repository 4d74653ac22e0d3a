/*
 * SQLite-net table row holding a register date, whose Id is the auto-incremented primary key
 * filled in on insert.
 */
using System;
using DalvaRio.Service.Infra;
using SQLite;

namespace DalvaRio.Service.AsyncOff.Models
{
    public class SyncAfterDateRegister
    {
        #region Public Properties

        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public DateTime RegisterDate { get; set; }

        #endregion
    }
}
