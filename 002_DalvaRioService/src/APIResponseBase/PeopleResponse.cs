/*
 * Response type whose payload is People; it declares no members of its own.
 */
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.Infra;

namespace DalvaRio.Service.APIResponseBase
{
    public class PeopleResponse : APIResponseBase<People>
    {
    }
}
