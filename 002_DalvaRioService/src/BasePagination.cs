/*
 * Holds a paging summary of total count, total pages and an incomplete-results flag, read from
 * snake_case keys.
 */
using Newtonsoft.Json;

namespace DalvaRio.Service
{
    namespace APIObjects
    {
        public class BasePagination
        {
            [JsonProperty("total_count")]
            public int TotalCount { get; set; }
            [JsonProperty("incomplete_results")]
            public bool IncompleteResults { get; set; }
            [JsonProperty("total_pages")]
            public int TotalPages { get; set; }
        }
    }
}
