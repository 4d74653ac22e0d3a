/*
 * Shapes a partner listing: display titles and HTML fragments, per-type contact lists, addresses,
 * flags and reactions. Partner holds lists of Contacts and Reaction items. Some properties pin
 * their JSON key with JsonProperty, and the rest bind by property name under the serializer's
 * naming settings.
 */
using Newtonsoft.Json;

using System.Collections.Generic;

namespace DalvaRio.Service.APIObjects
{
    public class Partner
    {
        public string PartnerPaymentMethodHtml { get; set; }

        public List<string> TypeContactsEMAILCOMERCIAL { get; set; }

        public List<string> TypeContactsFONECOMERCIAL { get; set; }

        /// <summary>
        /// The explicit key starts lowercase and keeps the uppercase suffix, so this list and the
        /// three below bind their exact keys whatever the naming settings are.
        /// </summary>
        [JsonProperty("typeContactsURLCOMERCIAL")]
        public List<string> TypeContactsURLCOMERCIAL { get; set; }

        [JsonProperty("typeContactsTWITTER")]
        public List<string> TypeContactsTWITTER { get; set; }

        [JsonProperty("typeContactsFACEBOOK")]
        public List<string> TypeContactsFACEBOOK { get; set; }

        [JsonProperty("typeContactsINSTAGRAM")]
        public List<string> TypeContactsINSTAGRAM { get; set; }

        public string Address { get; set; }

        public string BusinessName { get; set; }

        public string PartnerBusinessHoursTitle { get; set; }

        public string PartnerObservationHtml { get; set; }

        public string Uuid { get; set; }

        public string PartnerDiscountPercentTitle { get; set; }

        [JsonProperty("contacts")]
        public List<Contacts> Contacts { get; set; }

        public string PartnerDiscountPercentHtml { get; set; }

        [JsonProperty("partnerImageCoverMobileImage")]
        public string PartnerImageCoverMobileImage { get; set; }

        /// <summary>
        /// Plain bool: a missing key leaves it false, so absent data reads as no agreement;
        /// HasCreditCardSupport below behaves the same.
        /// </summary>
        public bool HasAgreement { get; set; }

        public bool HasCreditCardSupport { get; set; }

        public List<string> TypeAddressesENDCOMERCIAL { get; set; }

        /// <summary>
        /// Detailed counterpart of TypeAddressesENDCOMERCIAL, read as LocationInfo objects from its
        /// own key.
        /// </summary>
        [JsonProperty("typeAddressesENDCOMERCIALDetails")]
        public List<LocationInfo> TypeAddressesENDCOMERCIALDetails { get; set; }

        public string PartnerTypeTitle { get; set; }

        /// <summary>
        /// The key is the plural partnerObservationsTitle, which name matching alone would not
        /// bind. PartnerObservationHtml above binds a different, singular key, so it and
        /// PartnerObservationDescription can both be filled.
        /// </summary>
        [JsonProperty("partnerObservationsTitle")]
        public string PartnerObservationTitle { get; set; }

        [JsonProperty("partnerObservationsHtml")]
        public string PartnerObservationDescription { get; set; }

        public string PartnerAgreementHealthsHtml { get; set; }

        public string Name { get; set; }

        public string PartnerPaymentMethodsTitle { get; set; }

        /// <summary>
        /// Id is an int, so an absent id reads as 0.
        /// </summary>
        public int Id { get; set; }

        public string PartnerAgreementHealthsTitle { get; set; }

        public string PartnerImageLogoImage { get; set; }

        public List<Reaction> Reactions { get; set; }
        public bool Is24H { get; set; }
    } 

    public class Contacts
    {
        [JsonProperty("valueComplement1")]
        public string ValueComplement1 { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("uuid")]
        public string Uuid { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }
    }

    /// <summary>
    /// Reaction keeps lowercase property names and has no attributes, so each property binds the
    /// key spelled like it. reactionValueNumeric is an int and reads 0 when absent.
    /// </summary>
    public class Reaction
    {
        public string reactionType { get; set; }
        public string reactionClientUuid { get; set; }
        public string reactedObjectUuid { get; set; }
        public string reactedObjectSpecialization { get; set; }
        public string reactedObjectType { get; set; }
        public string reactionUuid { get; set; }
        public int reactionValueNumeric { get; set; }
        public string reactedObjectIdentifier { get; set; }
    }
}
