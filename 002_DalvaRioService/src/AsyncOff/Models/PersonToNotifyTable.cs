/*
 * Defines the sqlite-net row for a related person to notify, with contact, relationship and
 * identity fields, a deletion flag and the owning UserUuid.
 */
using System;
using SQLite;

namespace DalvaRio.Service.AsyncOff.Models
{
    public class PersonToNotifyTable
    {
        /// <summary>
        /// The primary key is IdTable; the Id property below is an ordinary string column and is
        /// not generated.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int IdTable { get; set; }
        public string UuidtRelatedPerson { get; set; }
        public string RelatedPersonName { get; set; }
        public string RelationshipTypeName { get; set; }
        public string RelatedPersonGender { get; set; }
        public string UuidPerson { get; set; }
        /// <summary>
        /// DateTime.MinValue when no birth date is set.
        /// </summary>
        public DateTime RelatedPersonBirthDate { get; set; }
        /// <summary>
        /// Plain text with no uniqueness rule, so several rows may share one Id value.
        /// </summary>
        public string Id { get; set; }
        public string RelatedPersonStatusMarital { get; set; }
        public string Uuid { get; set; }
        public string IdDomainAlternative { get; set; }
        public string UuidRelationshipType { get; set; }
        public string RelationshipTypeIdAlternative { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public bool IsDeleted { get; set; }
        public string UserUuid { get; set; }
    }
}
