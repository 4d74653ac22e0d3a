/*
 * Page of Payment entries: derives from BasePagination, with Items starting as an empty list, not
 * null.
 */
using System.Collections.Generic;

namespace DalvaRio.Service.APIObjects
{
    public class PaginationPaymentMode: BasePagination
    {
        public List<Payment> Items { get; set; }

        public PaginationPaymentMode()
        {
            this.Items = new List<Payment>();
        }
    }
}
