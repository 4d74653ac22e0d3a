/*
 * Response type fixing the generic base's payload to Dependent; adds nothing.
 */
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.Infra;

namespace DalvaRio.Service.APIResponseBase
{
    public class DependentResponse : APIResponseBase<Dependent>
    {
    }
}
