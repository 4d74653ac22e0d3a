/*
 * Partner search query without JsonProperty names; Page is a string while Size and LikedOnly are
 * ints, so those two read 0 when left unset.
 */
namespace DalvaRio.Service.APIRequest
{
    public class GetPartnersRequest
    {
        #region Public Properties
        public string Country { get; set; }
        public string State { get; set; }
        public string City { get; set; }
        public string Q { get; set; }
        public string Format { get; set; }
        public string Specialization { get; set; }
        public int LikedOnly { get; set; }
        public string AccessTokenKey { get; set; }
        public string Page { get; set; }
        public int Size { get; set; }
        #endregion
    }
}
