/*
 * Query for cities with partners in which every field, Size and Page included, is a string, and
 * none has a JsonProperty name.
 */
namespace DalvaRio.Service.APIRequest
{
    public class GetCitieWithPartnersRequest
    {
        #region Public Properties
        public string Q { get; set; }
        public string Size { get; set; }
        public string Page { get; set; }
        public string Sort { get; set; }
        public string Direction { get; set; }
        public string AgreementType { get; set; }
        public string AccessTokenKey { get; set; }
        #endregion
    }
}
