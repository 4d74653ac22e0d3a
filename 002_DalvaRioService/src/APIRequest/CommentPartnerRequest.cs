/*
 * Shares its first four fields with FirstReactionRequest and adds valueText; no JsonProperty is
 * set, so the keys follow the lowercase names as written.
 */
namespace DalvaRio.Service.APIRequest
{
    public class CommentPartnerRequest
    {
        #region Public Properties
        public string objectType { get; set; }
        public string objectIdentifier { get; set; }
        public string objectSpecialization { get; set; }
        public string reactionType { get; set; }
        public string valueText { get; set; }
        #endregion
    }
}
