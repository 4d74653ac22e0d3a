/*
 * Same shape as CommentPartnerRequest but ending in valueNumeric, which is still a string and so
 * serializes quoted.
 */
namespace DalvaRio.Service.APIRequest
{
    public class EvaluatePartnerRequest
    {
        #region Public Properties
        public string objectType { get; set; }
        public string objectIdentifier { get; set; }
        public string objectSpecialization { get; set; }
        public string reactionType { get; set; }
        public string valueNumeric { get; set; }
        #endregion
    }
}
