/*
 * Defines a sqlite-net row that pairs a Type string with a float Value and a RegisterDate. Any
 * caller-chosen kind of value can be stored here.
 */
using System;
using SQLite;

namespace DalvaRio.Service.AsyncOff.Models
{
    public class HeaderData
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string Type { get; set; }

        public float Value { get; set; }

        public DateTime RegisterDate { get; set; }

    }
}
