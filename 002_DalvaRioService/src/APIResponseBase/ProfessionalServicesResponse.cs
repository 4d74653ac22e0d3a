/*
 * Response type whose payload is PaginationProfessionalServices; it declares no own members.
 */
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.Infra;

namespace DalvaRio.Service.APIResponseBase
{
    public class ProfessionalServicesResponse : APIResponseBase<PaginationProfessionalServices>
    {
    }
}
