/*
 * Response type fixing the generic base's payload to ServiceScheduled; adds nothing.
 */
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.Infra;

namespace DalvaRio.Service.APIResponseBase
{
    public class SaveScheduleResponse:APIResponseBase<ServiceScheduled>
    {
    }

}
