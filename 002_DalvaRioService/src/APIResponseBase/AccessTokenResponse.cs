/*
 * Response type fixing the generic base's payload to AccessTokenInfo; adds nothing.
 */
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.Infra;

namespace DalvaRio.Service.APIResponseBase
{
    public class AccessTokenResponse : APIResponseBase<AccessTokenInfo>
    {
    }
}
