/*
 * Page of ProfessionalServices entries: derives from BasePagination, with Items starting as an
 * empty list, so it is never null at first.
 */
using System.Collections.Generic;

namespace DalvaRio.Service.APIObjects
{
    public class PaginationProfessionalServices : BasePagination
    {
        public List<ProfessionalServices> Items { get; set; }

        public PaginationProfessionalServices()
        {
            this.Items = new List<ProfessionalServices>();
        }
    }
}
