/*
 * Holds the chosen city, service, payment and professional. The constructor fills all four with
 * empty objects, so none is null until a caller sets it to null.
 */
using DalvaRio.Service.APIObjects;

namespace DalvaRio.Models
{
    public class Schedule
    {
        public Schedule()
        {
            this.City = new CityInfo();
            this.Service = new ProfessionalServices();
            this.Payment = new Payment();
            this.Professional = new ProfessionalInfo();
        }

        public CityInfo City { get; set; }

        public ProfessionalServices Service { get; set; }

        public Payment Payment { get; set; }
        
        public ProfessionalInfo Professional { get; set; }
    }
}
