/*
 * Page of ServiceStatus entries: derives from BasePagination, with Items starting as an empty
 * list, not null.
 */
using System.Collections.Generic;

namespace DalvaRio.Service.APIObjects
{
    public class PaginationServiceStatus : BasePagination
    {
        public List<ServiceStatus> Items { get; set; }

        public PaginationServiceStatus()
        {
            this.Items = new List<ServiceStatus>();
        }
    }
}
