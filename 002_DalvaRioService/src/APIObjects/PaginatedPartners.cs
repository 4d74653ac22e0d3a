/*
 * Page of Partner results: derives from BasePagination and starts Items as an empty list.
 */
using System.Collections.Generic;

namespace DalvaRio.Service.APIObjects
{
    public class PaginatedPartners: BasePagination
    {
        public List<Partner> Items { get; set; }

        public PaginatedPartners()
        {
            this.Items = new List<Partner>();
        }
    }
}
