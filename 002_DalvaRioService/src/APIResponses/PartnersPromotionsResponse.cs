/*
 * Response type whose payload is PaginationPartnersPromotions; it declares no own members.
 */
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.Infra;

namespace DalvaRio.Service.APIResponses
{
    public class PartnersPromotionsResponse : APIResponseBase<PaginationPartnersPromotions>
    {
    }
}
