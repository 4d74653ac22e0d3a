/*
 * Wraps the list of People read from the userLogicFull key.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DalvaRio.Service.APIObjects
{
    public class PeopleUserLogic
    {
        [JsonProperty("userLogicFull")]

        public List<People> UserLogicFull { get; set; }
    }
}
