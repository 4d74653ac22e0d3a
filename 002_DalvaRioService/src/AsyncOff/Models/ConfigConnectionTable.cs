/*
 * Defines the sqlite-net row holding connection settings for a person: identifiers, backup and
 * network options kept as integers, the last sync time, an integer error code and one folder id
 * per data category.
 */
using System;
using SQLite;

namespace DalvaRio.Service.AsyncOff.Models
{
    public class ConfigConnectionTable
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string EhrUuid { get; set; }
        public string PersonUuid { get; set; }
        /// <summary>
        /// The property reads and writes the column named in the attribute, so renaming the
        /// property keeps existing data mapped, while changing the string points it at another
        /// column.
        /// </summary>
        [Column("PeploGrouUuid")]
        public string PeopleGroupUuid { get; set; }
        public int BackupOptions { get; set; }
        public int NetworkOptions { get; set; }
        /// <summary>
        /// DateTime.MinValue until a sync time is written.
        /// </summary>
        public DateTime LastSync { get; set; }
        public int Error { get; set; }
        public string PersonDailyHealthFolderId { get; set; }
        public string BloodMatchFolderId { get; set; }
        public string HealthHistoryFolderId { get; set; }
        public string AllergyFolderId { get; set; }
        public string MedicineFolderId { get; set; }
    }
}
