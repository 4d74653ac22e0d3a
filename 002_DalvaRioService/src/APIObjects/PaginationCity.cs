/*
 * Page of CityInfo results: derives from BasePagination and starts Items as an empty list.
 */
using System.Collections.Generic;

namespace DalvaRio.Service.APIObjects
{
    public class PaginationCity : BasePagination
    {
        public List<CityInfo> Items { get; set; }

        public PaginationCity()
        {
            this.Items = new List<CityInfo>();
        }
    }
}
