/*
 * Flat record of one scheduled service. It holds identifiers for the service, professional
 * service, agreement, calendar, health operator, person, client and consumer, along with prices,
 * discount data, a state code and text, and client messages. Only DatetimeSchedule is typed. Every
 * price, percent and expiry value, and the SchedulingConfirmed flag, is a string, so arithmetic,
 * date comparisons or true/false tests need parsing first.
 */
using System;
using DalvaRio.Service.APIObjects;

namespace DalvaRio.Models
{
    public class ServiceModel
    {
        public string UuidServiceScheduled { get; set; }

        public string DiscountPercent { get; set; }

        public string UuidProfissionalService { get; set; }

        public string UuidAgreement { get; set; }

        public string SchedulingConfirmed { get; set; }

        public string MsgScheduledToClientTitle { get; set; }

        public string UuidServiceCalendar { get; set; }

        public string Observation { get; set; }

        public string MsgScheduledToClientSubtitle { get; set; }

        public string StateI18nText { get; set; }

        public string FinalPrice { get; set; }

        public string ReasonConsultation { get; set; }

        public string DiscountMoney { get; set; }

        public string UuidWhoConsumeService { get; set; }

        public string DiscountExpirate { get; set; }

        public string StateI18nCode { get; set; }

        public DateTime DatetimeSchedule { get; set; }

        public string MsgScheduledToClientDescription { get; set; }

        public string UuidHealthOperator { get; set; }

        public string NormalPrice { get; set; }

        public string UuidPerson { get; set; }

        public string DiscountDescription { get; set; }

        public string Fitting { get; set; }
        public string UuidClient { get; set; }
    }
}
