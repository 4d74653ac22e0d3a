/*
 * Response type whose payload is PaginationPersonContact; it declares no own members.
 */
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.Infra;

namespace DalvaRio.Service.APIResponseBase
{
    public class PersonalContactsResponse : APIResponseBase<PaginationPersonContact>
    {
    }
}
