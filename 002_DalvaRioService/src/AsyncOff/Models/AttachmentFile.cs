/*
 * Defines a sqlite-net row describing one attached file: its name, type, hash, location and owning
 * composition. It carries no sync or deletion flags of its own.
 */
using System;
using SQLite;

namespace DalvaRio.Service.AsyncOff.Models
{
    public class AttachmentFile
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string UserUuid { get; set; }
        public string FileName { get; set; }
        public string FileType { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// This date is kept as text, so any ordering or comparison is textual unless callers parse
        /// it.
        /// </summary>
        public string ImageOriginDate { get; set; }
        public string DocsUpHashValue { get; set; }
        public string EhrID { get; set; }
        public string Uri { get; set; }
        public string ProviderName { get; set; }
        public bool IsThumb { get; set; }
        public bool IsPersisted { get; set; }
        /// <summary>
        /// String and string are the same type, so this column behaves like the others.
        /// </summary>
        public String CompositionUuid { get; set; }
    }
}
