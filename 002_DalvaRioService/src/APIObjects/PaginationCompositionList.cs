/*
 * Carries one page of composition list items together with a separate total element count.
 */
using System.Collections.Generic;

namespace DalvaRio.Service.APIObjects
{
    public class PaginationCompositionList
    {
        /// <summary>
        /// Items starts as an empty list rather than null, though its public setter can still
        /// replace it.
        /// </summary>
        public PaginationCompositionList()
        {
            Items = new List<CompositionListItem>();
        }

        public List<CompositionListItem> Items { get; set; }
        public int TotalElements { get; set; }
    }
}
