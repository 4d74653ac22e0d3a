/*
 * Response type fixing the generic base's payload to PersonToNotify; adds nothing.
 */
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.Infra;

namespace DalvaRio.Service.APIResponses
{
    public class PersonToNotifyResponse : APIResponseBase<PersonToNotify>
    {
    }
}
