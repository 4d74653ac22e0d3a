/*
 * Response type whose payload is BloodMatch; it declares no members of its own.
 */
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.Infra;

namespace DalvaRio.Service.APIResponseBase
{
    public class BloodMatchResponse : APIResponseBase<BloodMatch>
    {
    }
}
