/*
 * Carries one page of cities-with-partners results together with paging totals, as a plain data
 * object.
 */
using System.Collections.Generic;

namespace DalvaRio.Service.APIObjects
{
    public class PaginatedCitiesWithPartners
    {
        public PaginatedCitiesWithPartners()
        {
            // Items starts empty rather than null.
            Items = new List<CitiesWithPartners>();
        }

        public List<CitiesWithPartners> Items { set; get; }
        public int Total_count { set; get; }
        public bool Incomplete_results { set; get; }
        public int Total_pages { set; get; }
    }
}
