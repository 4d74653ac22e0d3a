/*
 * Role adds nothing to ValueInfoBase; all its members are inherited.
 */
namespace DalvaRio.Service.APIObjects
{
    public class Role: ValueInfoBase
    {
    }
}
