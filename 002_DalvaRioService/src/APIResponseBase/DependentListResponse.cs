/*
 * Response type whose payload is a List of DependentItem; it adds nothing.
 */
using System.Collections.Generic;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.Infra;

namespace DalvaRio.Service.APIResponseBase
{
    public class DependentListResponse : APIResponseBase<List<DependentItem>>
    {
    }
}
