/*
 * Reaction payload holding only the four lowercase fields that the comment and evaluate requests
 * extend with a value.
 */
namespace DalvaRio.Service.APIRequest
{
    public class FirstReactionRequest
    {
        #region Public Properties
        public string objectType { get; set; }
        public string objectIdentifier { get; set; }
        public string objectSpecialization { get; set; }
        public string reactionType { get; set; }
        #endregion
    }
}
