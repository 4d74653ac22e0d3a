/*
 * Response type whose payload is Composition; it declares no members of its own.
 */
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.Infra;

namespace DalvaRio.Service.APIResponseBase
{
    public class CompotionResponse : APIResponseBase<Composition>
    {
    }
}
