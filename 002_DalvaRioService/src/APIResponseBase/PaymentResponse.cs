/*
 * Response type whose payload is PaginationPaymentMode; it declares no own members.
 */
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.Infra;

namespace DalvaRio.Service.APIResponseBase
{
    public class PaymentResponse : APIResponseBase<PaginationPaymentMode>
    {
    }
}
