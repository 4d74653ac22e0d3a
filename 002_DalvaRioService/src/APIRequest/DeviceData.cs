/*
 * Wraps DeviceInfoRequest under one openEHR flat-path key, so the device fields serialize as a
 * nested JSON object under that key rather than as separate flat keys.
 */
using Newtonsoft.Json;

namespace DalvaRio.Service.APIRequest
{
    public class DeviceData
    {
        #region Public Properties
        [JsonProperty("[openEHR-EHR-COMPOSITION.self_monitoring.v0]/content[openEHR-EHR-SECTION.adhoc.v1]/items[openEHR-EHR-EVALUATION.container.v0]/data[at0001]/items[at0004][openEHR-EHR-CLUSTER.free_text.v1]:0/items[at0001]/value")]
        public DeviceInfoRequest Device { get; set; }
        #endregion
    }
}
