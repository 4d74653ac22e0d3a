/*
 * Defines a sqlite-net row recording an integer ScoreValue for a target named by ScoreOf and
 * ScoreOfId, with a file hash, user and person ids, a sync flag and a date.
 */
using System;
using SQLite;

namespace DalvaRio.Service.AsyncOff.Models
{
    public class Scoring
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int ScoreOfId { get; set; }
       
        public int ScoreValue { get; set; }
        public string ScoreOf { get; set; }

        public string FileHash { get; set; }
        public string UserUuid { get; set; }
        public string PersonUuid { get; set; }

        /// <summary>
        /// False on a new instance until it is set.
        /// </summary>
        public bool SyncStatus { get; set; }
        public DateTime RegisterDate { get; set; }
       
    }



}
