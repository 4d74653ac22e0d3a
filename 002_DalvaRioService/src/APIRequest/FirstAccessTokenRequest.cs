/*
 * Declares no members, and with no access modifier it is internal.
 */
using Newtonsoft.Json;

namespace DalvaRio.Service.APIRequest
{
    class FirstAccessTokenRequest
    {

    }
}
