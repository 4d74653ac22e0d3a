/*
 * Response type fixing the generic base's payload to PaginatedPartners; adds nothing.
 */
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.Infra;

namespace DalvaRio.Service.APIResponseBase
{
    public class PartnersPaginatedResponse : APIResponseBase<PaginatedPartners>
    {
    }
}
