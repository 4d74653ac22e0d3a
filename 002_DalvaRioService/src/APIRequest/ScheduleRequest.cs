using System;
using Newtonsoft.Json;

namespace DalvaRio.Service.APIRequest
{
    /// <summary>
    /// Appointment booking; several properties serialize under another property's name, so check
    /// the JsonProperty strings before setting values.
    /// </summary>
    public class ScheduleRequest
    {
        #region Public Properties

        [JsonProperty("uuidProfessionalService")] 
        public string UuidProfessionalService { get; set; }

        [JsonProperty("uuidServiceCalendar")] 
        public string UuidServiceCalendar { get; set; }

        /// <summary>
        /// Property UuidSchedulePeople is sent as "uuidPerson".
        /// </summary>
        [JsonProperty("uuidPerson")] 
        public string UuidSchedulePeople { get; set; }

        /// <summary>
        /// Property UuidPerson is sent as "uuidSchedulePeople".
        /// </summary>
        [JsonProperty("uuidSchedulePeople")] 
        public string UuidPerson { get; set; }

        /// <summary>
        /// Sent as "datetimeSchedule"; the DateTime's Kind decides the offset Newtonsoft writes.
        /// </summary>
        [JsonProperty("datetimeSchedule")] 
        public DateTime StartDatetimeSchedule { get; set; }

        [JsonProperty("uuidServiceScheduled")]
        public string UuidServiceScheduled { get; set; }

        [JsonProperty("uuidHealthOperator")]
        public string UuidHealthOperator { get; set; }

        /// <summary>
        /// Property AllowAccessPPS is sent as "uuidAgreementHealth".
        /// </summary>
        [JsonProperty("uuidAgreementHealth")]
        public string AllowAccessPPS { get; set; }

        /// <summary>
        /// Property UuidAgreementHealth is sent as "allowAccessPPS".
        /// </summary>
        [JsonProperty("allowAccessPPS")]
        public string UuidAgreementHealth { get; set; }

        [JsonProperty("beneficiaryDocumentNumber")]
        public string BeneficiaryDocumentNumber { get; set; }

        [JsonProperty("paymentMethodIdAlternative")]
        public string PaymentMethodIdAlternative { get; set; }

        [JsonProperty("reasonConsultation")]
        public string ReasonConsultation { get; set; }

        [JsonProperty("observation")]
        public string Observation { get; set; }

        [JsonProperty("professionalServicePerformer")]
        public string ProfessionalServicePerformer { get; set; }
        #endregion
    }

}
