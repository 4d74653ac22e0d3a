/*
 * SQLite row that both step counters write: a step count, the raw sensor readings it is derived
 * from, and its start and register times.
 */
using System;
using SQLite;

namespace DalvaRio.Droid
{
    public class Step
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string UserUuid { get; set; }
        public float Value { get; set; }
        public float StartValue { get; set; }
        public float EventValue { get; set; }
        public DateTime RegisterDate { get; set; }
        public DateTime StartDate { get; set; }

    }
}
