/*
 * Page of PersonalContact entries that derives from BasePagination, with Items starting empty,
 * plus the PersonalContact type: id, contact type and value.
 */
using System.Collections.Generic;

namespace DalvaRio.Service.APIObjects
{
    public class PaginationPersonContact : BasePagination
    {
        public List<PersonalContact> Items { get; set; }

        public PaginationPersonContact()
        {
            this.Items = new List<PersonalContact>();
        }
    }

    public class PersonalContact
    {
        /// <summary>
        /// Id is an int, so an absent id reads as 0.
        /// </summary>
        public int Id { get; set; }
        public string ContactTypeIdAlternative { get; set; }
        public string Value { get; set; }
        public string ContactTypeName { get; set; }
    }
}
