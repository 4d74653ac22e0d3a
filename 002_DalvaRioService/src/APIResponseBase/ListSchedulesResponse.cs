/*
 * Response type fixing the generic base's payload to PaginationScheduledServices; adds nothing.
 */
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.Infra;

namespace DalvaRio.Service.APIResponseBase
{
    public class ListSchedulesResponse : APIResponseBase<PaginationScheduledServices>
    {
    }
}
