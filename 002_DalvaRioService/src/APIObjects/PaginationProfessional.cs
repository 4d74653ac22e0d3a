/*
 * Page of ProfessionalInfo results: derives from BasePagination, with Items starting as an empty
 * list.
 */
using System.Collections.Generic;

namespace DalvaRio.Service.APIObjects
{
    public class PaginationProfessional : BasePagination
    {
        public List<ProfessionalInfo> Items { get; set; }

        public PaginationProfessional()
        {
            this.Items = new List<ProfessionalInfo>();
        }
    }
}
