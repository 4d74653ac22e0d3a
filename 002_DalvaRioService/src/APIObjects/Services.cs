/*
 * Describes one offered service; every field, including FinalPrice and Homecare, is a string, so
 * any parsing of prices or flags is left to whoever reads it.
 */
using System;

namespace DalvaRio.Service.APIObjects
{
    public class Services
    {
        public string ServiceArea { get; set; }

        public string FinalPrice { get; set; }

        public string BillingPurpose { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Homecare { get; set; }

        public string Type { get; set; }

        public string Category { get; set; }

        public string Uuid { get; set; }
        public string ProfessionalGroup { get; set; }

        public string UuidProfessionalServicePerformer { get; set; }

    }
}
