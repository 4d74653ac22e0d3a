/*
 * Response type whose payload is PaginationCity; it declares no members of its own.
 */
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.Infra;

namespace DalvaRio.Service.APIResponseBase
{
    public class CityResponse : APIResponseBase<PaginationCity>
    {
    }
}
