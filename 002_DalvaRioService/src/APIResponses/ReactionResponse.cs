/*
 * Response type whose payload is Reaction; it declares no members of its own.
 */
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.Infra;

namespace DalvaRio.Service.APIResponses
{
    public class ReactionResponse : APIResponseBase<Reaction>
    {
    }
}
