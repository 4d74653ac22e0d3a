/*
 * Booking payload whose keys are all set by JsonProperty; every field is a string except the
 * booking time, so an unset string field is null.
 */
using System;
using Newtonsoft.Json;

namespace DalvaRio.Service.APIRequest
{
    /// <summary>
    /// Appointment booking; each property is sent under its own name.
    /// </summary>
    public class ScheduleRequest
    {
        #region Public Properties

        [JsonProperty("uuidProfessionalService")] 
        public string UuidProfessionalService { get; set; }

        [JsonProperty("uuidServiceCalendar")] 
        public string UuidServiceCalendar { get; set; }

        [JsonProperty("uuidSchedulePeople")] 
        public string UuidSchedulePeople { get; set; }

        [JsonProperty("uuidPerson")] 
        public string UuidPerson { get; set; }

        /// <summary>
        /// StartDatetimeSchedule is written under the key datetimeSchedule; as a non-nullable
        /// DateTime it is DateTime.MinValue when never set, and Json.NET writes it in ISO 8601 form
        /// unless its settings say otherwise.
        /// </summary>
        [JsonProperty("datetimeSchedule")] 
        public DateTime StartDatetimeSchedule { get; set; }

        [JsonProperty("uuidServiceScheduled")]
        public string UuidServiceScheduled { get; set; }

        [JsonProperty("uuidHealthOperator")]
        public string UuidHealthOperator { get; set; }

        /// <summary>
        /// AllowAccessPPS is a string, not a bool, so whatever text the caller sets is sent quoted
        /// as it is.
        /// </summary>
        [JsonProperty("allowAccessPPS")]
        public string AllowAccessPPS { get; set; }

        [JsonProperty("uuidAgreementHealth")]
        public string UuidAgreementHealth { get; set; }

        [JsonProperty("beneficiaryDocumentNumber")]
        public string BeneficiaryDocumentNumber { get; set; }

        [JsonProperty("paymentMethodIdAlternative")]
        public string PaymentMethodIdAlternative { get; set; }

        [JsonProperty("reasonConsultation")]
        public string ReasonConsultation { get; set; }

        [JsonProperty("observation")]
        public string Observation { get; set; }

        /// <summary>
        /// ProfessionalServicePerformer is a plain string id under its own camel-case key, separate
        /// from UuidProfessionalService.
        /// </summary>
        [JsonProperty("professionalServicePerformer")]
        public string ProfessionalServicePerformer { get; set; }
        #endregion
    }

}
