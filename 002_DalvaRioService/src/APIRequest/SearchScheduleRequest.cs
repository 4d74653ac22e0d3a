/*
 * Schedule search query in which only two fields have JsonProperty names, Description sent as q
 * and OnlyWithSchedule as onlyWithSchedule; the others keep their PascalCase names as keys unless
 * a contract resolver renames them.
 */
using Newtonsoft.Json;

namespace DalvaRio.Service.APIRequest
{
    public class SearchScheduleRequest
    {
        #region Public Properties
        [JsonProperty("q")]
        public string Description { get; set; }
        public string DateStart { get; set; }
        public string UuidProfessionalServicePerformer { get; set; }
        public string DateEnd{ get; set; }
        public string CityName { get; set; }
        public string State { get; set; }
        public string ServiceId { get; set; }
        public string ModalityId { get; set; }
        public string Country { get; set; }
        public string Page { get; set; }
        public string UuidProviderProfessional { get; set; }
        public string AllHealthOperators { get; set; }
        public string UuidProvider { get; set; }
        /// <summary>
        /// OnlyWithSchedule is the only int, so it is 0 when unset, whereas Page is a string.
        /// </summary>
        [JsonProperty("onlyWithSchedule")]
        public int OnlyWithSchedule { get; set; }
        #endregion
    }
}
