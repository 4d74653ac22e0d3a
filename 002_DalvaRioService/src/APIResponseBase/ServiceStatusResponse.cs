/*
 * Response type whose payload is PaginationServiceStatus; it declares no own members.
 */
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.Infra;

namespace DalvaRio.Service.APIResponseBase
{
    public class ServiceStatusResponse : APIResponseBase<PaginationServiceStatus>
    {
    }
}
