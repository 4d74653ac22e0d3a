/*
 * Adds nothing to CompositionBase, so it serializes exactly the inherited fields.
 */
using DalvaRio.Service.APIObjects;

namespace DalvaRio.Service.APIRequest
{
    public class ProblemListRequest : CompositionBase
    {
    }
}
