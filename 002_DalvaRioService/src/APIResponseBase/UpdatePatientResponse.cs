/*
 * Response type whose payload is DemographicsData; it declares no own members.
 */
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.Infra;

namespace DalvaRio.Service.APIResponseBase
{
    public class UpdatePatientResponse : APIResponseBase<DemographicsData>
    {
    }
}
