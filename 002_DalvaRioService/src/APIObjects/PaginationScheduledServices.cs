/*
 * Page of ServiceScheduled entries: derives from BasePagination, with Items starting as an empty
 * list, not null.
 */
using System.Collections.Generic;

namespace DalvaRio.Service.APIObjects
{
    public class PaginationScheduledServices : BasePagination
    {
        public List<ServiceScheduled> Items { get; set; }

        public PaginationScheduledServices()
        {
            this.Items = new List<ServiceScheduled>();
        }
    }
}
