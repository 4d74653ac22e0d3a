/*
 * Service search query whose lowercase names are used as keys; page and size are ints, so they
 * default to 0.
 */
namespace DalvaRio.Service.APIRequest
{
    public class ProfessionalServicesRequest
    {
        #region Public Properties
        public string q { get; set; }
        public int page { get; set; }
        public int size { get; set; }
        public string modalityId { get; set; }
        public string cityName { get; set; }
        public string state { get; set; }
        #endregion
    }
}
