/*
 * Describes provider and schedule data exchanged with the service. apiSchedule is one flat record
 * that keeps nested parts as raw JToken alongside string copies of their fields. Provider,
 * ProviderContacts and ServiceCalendar bind camel-case JSON keys through attributes, while
 * ProviderProfessional, Professional, Profession and PaymentMethods rely on their property names.
 * ServiceCalendar links to a ProviderProfessional, which in turn nests a Professional and its
 * Profession.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

namespace DalvaRio.Service.APIObjects
{
    /// <summary>
    /// With no attributes, these lower-case names are the JSON names. Each JToken property
    /// (professionalServices, location, serviceCalendars, contacts) is followed by string
    /// properties named after it plus an underscore and a field, and the class does not keep the
    /// token and those strings in step.
    /// </summary>
    public class apiSchedule
    {
        public Newtonsoft.Json.Linq.JToken professionalServices { get; set; }
        public string professionalServices_serviceArea { get; set; }
        public string professionalServices_billingPurpose { get; set; }
        public string professionalServices_name { get; set; }
        public string professionalServices_description { get; set; }
        public string professionalServices_homecare { get; set; }
        public string professionalServices_type { get; set; }
        public string professionalServices_category { get; set; }
        public string professionalServices_uuid { get; set; }
        public string professionalServices_professionalGroup { get; set; }
        public string businessName { get; set; }
        public string ratingAmount { get; set; }
        public string uuid { get; set; }
        public string healthOperators { get; set; }
        public string technicalManager { get; set; }
        public string profileTM { get; set; }
        public string profileUuid { get; set; }
        public string paymentMethods { get; set; }
        public string name { get; set; }
        public Newtonsoft.Json.Linq.JToken location { get; set; }
        public string location_zipCode { get; set; }
        /// <summary>
        /// Spelled location_latitud and location_longitud, so name-based binding only picks up keys
        /// spelled the same way.
        /// </summary>
        public string location_latitud { get; set; }
        public string location_longitud { get; set; }
        public string location_stateIdAlternative { get; set; }
        public string location_streetComplement { get; set; }
        public string location_cityName { get; set; }
        public string location_seaLevel { get; set; }
        public string location_streetNumber { get; set; }
        public string location_street { get; set; }
        public string location_neighborhood { get; set; }
        public string location_countryIdAlternative { get; set; }
        public Newtonsoft.Json.Linq.JToken serviceCalendars { get; set; }
        public string serviceCalendars_scheduleName { get; set; }
        public string serviceCalendars_date { get; set; }
        public string serviceCalendars_serviceSchedules { get; set; }
        public string serviceCalendars_nextSchedule { get; set; }
        public string serviceCalendars_responseTime { get; set; }
        public string serviceCalendars_price { get; set; }
        public string serviceCalendars_providerProfessional { get; set; }
        public string serviceCalendars_uuid { get; set; }
        public string serviceCalendars_fitting { get; set; }
        public string id { get; set; }
        public string ratingAvg { get; set; }
        public Newtonsoft.Json.Linq.JToken contacts { get; set; }
        public string contacts_type { get; set; }
        public string contacts_uuid { get; set; }
        public string contacts_value { get; set; }
    }
    
    /// <summary>
    /// Repeats the Licence, Specialties, OccupationArea, Profile and Name fields that also appear
    /// on the nested Professional. The two sets are separate properties, so a reader has to choose
    /// which one to read.
    /// </summary>
    public class ProviderProfessional
    {
        public string Uuid { get; set; }
        public Professional Professional { get; set; }
        public string Licence { get; set; }
        public string Specialties { get; set; }
        public string OccupationArea { get; set; }
        public string Profile { get; set; }
        public string Name { get; set; }
    }

    public class Professional
    {
        public Profession Profession { get; set; }
        public string Licence { get; set; }
        public string Specialties { get; set; }
        public string OccupationArea { get; set; }
        public string Profile { get; set; }
        public string Name { get; set; }
        public string Uuid { get; set; }
    }

    public class Profession
    {
        public string Uuid { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// A payment method is a pair of an alternative id and a display name, both strings.
    /// </summary>
    public class PaymentMethods
    {
        public string IdAlternative { get; set; }
        public string Name { get; set; }
    }

    public class Provider
    {
        [JsonProperty("technicalManager")]
        public string TechnicalManager { get; set; }

        [JsonProperty("profileTM")]
        public string ProfileTM { get; set; }

        [JsonProperty("profileUuid")]
        public string ProfileUuid { get; set; }
        
        [JsonProperty("photoPresentation")]
        public string PhotoPresentation { get; set; }
        
        [JsonProperty("name")]
        public string Name { get; set; }
        
        [JsonProperty("businessName")]
        public string BusinessName { get; set; }
        
        /// <summary>
        /// The C# name LocationInfo maps to the JSON key "location", so the code name and the wire
        /// name differ here.
        /// </summary>
        [JsonProperty("location")]
        public LocationInfo LocationInfo { get; set; }
        
        [JsonProperty("id")]
        public string Id { get; set; }
        
        /// <summary>
        /// RatingAmount and RatingAvg arrive as strings, so any arithmetic needs the caller to
        /// parse them first.
        /// </summary>
        [JsonProperty("ratingAmount")]
        public string RatingAmount { get; set; }
        
        [JsonProperty("ratingAvg")]
        public string RatingAvg { get; set; }
        
        [JsonProperty("uuid")]
        public string Uuid { get; set; }

        [JsonProperty("licence")]
        public string Licence { get; set; }

        /// <summary>
        /// Each contact is a type, uuid and value triple. A provider with no contacts key leaves
        /// this list null, because no default list is created.
        /// </summary>
        [JsonProperty("contacts")]
        public List<ProviderContacts> Contacts { get; set; }
    }

    public class ProviderContacts
    {
        [JsonProperty("type")]
        public string Type { get; set; }
        
        [JsonProperty("uuid")]
        public string Uuid { get; set; }
        
        [JsonProperty("value")]
        public string Value { get; set; }
    }

    /// <summary>
    /// Only the schedule name, response time and provider professional are bound.
    /// ProviderProfessional has no attributes of its own, so its fields bind by their property
    /// names.
    /// </summary>
    public class ServiceCalendar
    {
        [JsonProperty("scheduleName")]
        public string ScheduleName { get; set; }
        
        [JsonProperty("responseTime")]
        public string ResponseTime { get; set; }
        
        [JsonProperty("providerProfessional")]
        public ProviderProfessional ProviderProfessional { get; set; }
    }
}
