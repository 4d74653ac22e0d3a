/*
 * Pairs a subject id with its namespace under the keys subjectId and subjectNamespace.
 */
#region namespaces
using Newtonsoft.Json;
#endregion

namespace DalvaRio.Service
{
    namespace APIObjects
    {        
        public class DemographicsData
        {
            [JsonProperty("subjectId")]
            public string SubjectId { get; set; }

            [JsonProperty("subjectNamespace")]
            public string SubjectNamespace { get; set; }
        }
    }
}
