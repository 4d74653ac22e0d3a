/*
 * Describes a professional: services, health operators, payment methods, location, calendars,
 * contacts and card presentation, with ratings kept as strings.
 */
using System.Collections.Generic;

namespace DalvaRio.Service.APIObjects
{
    public class ProfessionalInfo
    {
        /// <summary>
        /// Fills three lists so they start empty instead of null, and Json.NET with default
        /// settings appends into them. PaymentMethods and Contacts are not set here and stay null
        /// until assigned.
        /// </summary>
        public ProfessionalInfo()
        {
            this.ServiceCalendars = new List<ScheduleTime>();
            this.HealthOperators = new List<HealthOperator>();
            this.ProfessionalServices = new List<Services>();
        }

        public string Licence { get; set; }

        public List<Services> ProfessionalServices { get; set; }

        public string BusinessName { get; set; }

        public string RatingAmount { get; set; }

        public string PartnerTypeHtml { get; set; }

        public string Uuid { get; set; }

        public List<HealthOperator> HealthOperators { get; set; }

        public string TechnicalManager { get; set; }

        public string ProfileTM { get; set; }

        public string ProfileUuid { get; set; }

        public string PhotoPresentation { get; set; }

        public List<PaymentMethods> PaymentMethods { get; set; }

        public string Name { get; set; }

        public LocationInfo Location { get; set; }

        public List<ScheduleTime> ServiceCalendars { get; set; }

        public string Id { get; set; }

        public string RatingAvg { get; set; }

        public List<ProfessionalContacts> Contacts { get; set; }

        public CardPresentation CardPresentation { get; set; }
    }
}
