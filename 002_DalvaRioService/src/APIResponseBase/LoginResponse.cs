/*
 * Response type whose payload is UserObject; it declares no members of its own.
 */
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.Infra;

namespace DalvaRio.Service.APIResponseBase
{
    public class LoginResponse : APIResponseBase<UserObject>
    {
    }
}
