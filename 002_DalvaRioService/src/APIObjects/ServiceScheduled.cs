/*
 * Carries one scheduled service, with each JSON key mapped through JsonProperty to a typed
 * property: ids as Guid, the schedule date as DateTime, prices and discounts as numbers, and
 * nested Provider, Client, ProfessionalServices, LocationInfo and ServiceCalendar objects. The
 * properties after Price have no attribute, so Newtonsoft.Json matches them only by property name.
 * Those later fields hold display values, such as rating text, status colour, a Xamarin.Forms
 * ImageSource and visibility flags for a dependent's initials or picture.
 */
using System;


using Newtonsoft.Json;

using Xamarin.Forms;

namespace DalvaRio.Service.APIObjects
{
    public class ServiceScheduled 
    {

        [JsonProperty(PropertyName = "scheduleName")]
        public string ScheduleName { get; set; }

        [JsonProperty(PropertyName = "msgScheduledToClientTitle")]
        public string MsgScheduledToClientTitle { get; set; }

        [JsonProperty(PropertyName = "typeAttendance")]
        public string TypeAttendance { get; set; }

        [JsonProperty(PropertyName = "technicalManager")]
        public string TechnicalManager { get; set; }

        /// <summary>
        /// The state comes as both a display text (this) and a code (StateI18NCode); the C# names
        /// use I18N where the keys use i18n.
        /// </summary>
        [JsonProperty(PropertyName = "stateI18nText")]
        public string StateI18NText { get; set; }

        [JsonProperty(PropertyName = "finalPrice")]
        public double FinalPrice { get; set; }

        [JsonProperty(PropertyName = "stateI18nCode")]
        public string StateI18NCode { get; set; }

        /// <summary>
        /// Non-nullable, so a JSON null under datetimeSchedule makes deserialization throw, unlike
        /// ExpireDate below.
        /// </summary>
        [JsonProperty(PropertyName = "datetimeSchedule")]
        public DateTime DatetimeSchedule { get; set; }

        [JsonProperty(PropertyName = "provider")]
        public Provider Provider { get; set; }

        /// <summary>
        /// A missing uuid key leaves the Guid at Guid.Empty rather than null.
        /// </summary>
        [JsonProperty(PropertyName = "uuidProvider")]
        public Guid UuidProvider { get; set; }

        /// <summary>
        /// Kept as a string, not a bool, so readers must compare its text.
        /// </summary>
        [JsonProperty(PropertyName = "mayCancel")]
        public string MayCancel { get; set; }

        /// <summary>
        /// Read from the key msgScheduledToClientSubtitle, even though the property is named
        /// Description.
        /// </summary>
        [JsonProperty(PropertyName = "msgScheduledToClientSubtitle")]
        public string MsgScheduledToClientDescription { get; set; }

        [JsonProperty(PropertyName = "uuidProfessional")]
        public Guid UuidProfessional { get; set; }

        [JsonProperty(PropertyName = "uuidProfessionalService")]
        public Guid UuidProfessionalService { get; set; }

        [JsonProperty(PropertyName = "professionalServiceName")]
        public string ProfessionalServiceName { get; set; }


        [JsonProperty(PropertyName = "uuidPerson")]
        public Guid UuidPerson { get; set; }

        [JsonProperty(PropertyName = "professionalService")]
        public ProfessionalServices ProfessionalService { get; set; }

        [JsonProperty(PropertyName = "providerName")]
        public string ProviderName { get; set; }

        [JsonProperty(PropertyName = "uuidServiceScheduled")]
        public Guid UuidServiceScheduled { get; set; }

        [JsonProperty(PropertyName = "providerLocation")]
        public LocationInfo ProviderLocation { get; set; }

        [JsonProperty(PropertyName = "discountPercent")]
        public double DiscountPercent { get; set; }

        /// <summary>
        /// Despite its name, it is typed double, not bool.
        /// </summary>
        [JsonProperty(PropertyName = "schedulingConfirmed")]
        public double SchedulingConfirmed { get; set; }

        [JsonProperty(PropertyName = "serviceCalendar")]
        public ServiceCalendar ServiceCalendar { get; set; }

        [JsonProperty(PropertyName = "uuidServiceCalendar")]
        public Guid UuidServiceCalendar { get; set; }

        [JsonProperty(PropertyName = "professionalName")]
        public string ProfessionalName { get; set; }

        [JsonProperty(PropertyName = "client")]
        public Client Client { get; set; }

        [JsonProperty(PropertyName = "discountMoney")]
        public double DiscountMoney { get; set; }

        [JsonProperty(PropertyName = "uuidWhoConsumeService")]
        public Guid UuidWhoConsumeService { get; set; }

        [JsonProperty(PropertyName = "discountExpirate")]
        public string DiscountExpirate { get; set; }

        /// <summary>
        /// A whole number stored as long, while FinalPrice and the discounts are double and Price
        /// is a string.
        /// </summary>
        [JsonProperty(PropertyName = "normalPrice")]
        public long NormalPrice { get; set; }

        [JsonProperty(PropertyName = "typeAttendanceColor")]
        public string TypeAttendanceColor { get; set; }

        [JsonProperty(PropertyName = "discountDescription")]
        public string DiscountDescription { get; set; }

        /// <summary>
        /// Typed long here, whereas ScheduleTime.Fitting is a string.
        /// </summary>
        [JsonProperty(PropertyName = "fitting")]
        public long Fitting { get; set; }

        [JsonProperty(PropertyName = "uuidClient")]
        public Guid UuidClient { get; set; }

        [JsonProperty(PropertyName = "nameHealthOperator")]
        public string HealthOperatorName { get; set; }

        /// <summary>
        /// Nullable, so a null or absent expireDate leaves this null.
        /// </summary>
        [JsonProperty(PropertyName = "expireDate")]
        public DateTime? ExpireDate { get; set; }

        [JsonProperty(PropertyName = "price")]
        public string Price { get; set; }

        public string ErrorDescriprion { get; set; }

        public double RatingAvg { get; set; }

        public string RatingAvgText { get; set; }

        public string License { get; set; }

        public string FormattedText { get; set; }

        public string StatusColor { get; set; }

        /// <summary>
        /// Xamarin.Forms image object, held with the data so a view can bind to it directly.
        /// </summary>
        public ImageSource ProviderImage { get; set; }

        public string DependentInitials { get; set; }

        public string DependentImageProfile { get; set; }

        public bool DependentImageIsVisible { get; set; }

        public bool DependentInitialsIsVisible { get; set; }

    }
}
