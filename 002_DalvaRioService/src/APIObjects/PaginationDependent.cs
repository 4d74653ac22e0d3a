/*
 * Page of DependentItem results: derives from BasePagination, with Items starting as an empty
 * list.
 */
using System.Collections.Generic;

namespace DalvaRio.Service.APIObjects
{
    public class PaginationDependent : BasePagination
    {
        public List<DependentItem> Items { get; set; }

        public PaginationDependent()
        {
            this.Items = new List<DependentItem>();
        }
    }
}
