/*
 * Defines the shapes for a partner-promotions search. PartnersPromotionsRequest carries the query,
 * PaginationPartnersPromotions wraps the returned PartnersPromotionsInfo items on top of
 * BasePagination, and ProviderInfoRequest asks for a single provider by ProviderUuid. None of the
 * types has attributes or behaviour; they only move values between callers and serialized data.
 */
using System.Collections.Generic;

namespace DalvaRio.Service.APIObjects
{
    /// <summary>
    /// Every filter is a string, including Latitude, Longitude, Page and flags such as LikedOnly
    /// and Cached, so numbers and booleans travel as text and unset filters stay null.
    /// </summary>
    public class PartnersPromotionsRequest
    {
        public string Country { get; set; }
        public string State { get; set; }
        public string City { get; set; }
        public string AgreementHealthIdAlternative { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string Format { get; set; }
        public string Base64 { get; set; }
        public string DescriptionSpecialized { get; set; }
        public string LikedOnly { get; set; }
        public string Cached { get; set; }
        public string Q { get; set; }
        public string Page { get; set; }
    }

    public class PaginationPartnersPromotions : BasePagination
    {
        /// <summary>
        /// Starting Items as an empty list means a freshly built page reports zero items rather
        /// than null until something replaces the list.
        /// </summary>
        public PaginationPartnersPromotions()
        {
            Items = new List<PartnersPromotionsInfo>();
        }

        public List<PartnersPromotionsInfo> Items { get; set; }
    }

    public class PartnersPromotionsInfo
    {
        public string PartnerSalesHtml { get; set; }
        public string PartnerSalesPeriodStart { get; set; }
        public List<string> TypeContactsFONECOMERCIAL { get; set; }
        public string BusinessName { get; set; }
        public string Uuid { get; set; }
        public List<string> HealthOperators { get; set; }
        public string PartnerSalesPeriodEnd { get; set; }
        public string PartnerSalesTitle { get; set; }
        public List<string> TypeAddressesENDCOMERCIAL { get; set; }
        /// <summary>
        /// Kept beside TypeAddressesENDCOMERCIAL as a list of LocationInfo objects, and the class
        /// does not keep the two lists in step.
        /// </summary>
        public List<LocationInfo> TypeAddressesENDCOMERCIALDetails { get; set; }
        public List<string> PaymentMethods { get; set; }
        public string Name { get; set; }
        public string Id { get; set; }
        public string PartnerSalesImage { get; set; }
        public string PartnerSalesSpecialization { get; set; }
        public string PartnerSalesComplement { get; set; }
    }

    public class ProviderInfoRequest
    {
        public string ProviderUuid { get; set; }
        public string Format { get; set; }
        public string Context { get; set; }
        public string IsJustPartners { get; set; }
    }
}
