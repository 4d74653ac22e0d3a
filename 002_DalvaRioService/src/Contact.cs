/*
 * Holds up to two phone numbers and an email under the at-code keys named in JsonProperty.
 * ToString builds the same object by hand and leaves out each field that is null or empty.
 */
#region namespaces
using Newtonsoft.Json;
#endregion

namespace DalvaRio.Service
{
    namespace APIObjects
    {
        public class Contact
        { 
            #region properties
            [JsonProperty("at0021")]
            public string Telephone1 { get; set; }
            [JsonProperty("at0022")]
            public string Telephone2 { get; set; }
            [JsonProperty("at0024")]
            public string Email { get; set; }
            /// <summary>
            /// {"at0021":"Valor","at0022":"Valor2","at0024":"email"}
            /// </summary>
            /// <returns>The string.</returns>
            public override string ToString()
            {
                string result = string.Empty;

                // Emptiness is checked once up front so the comma logic below can tell whether an
                // earlier pair was written.
                var isTelephone1 = !string.IsNullOrEmpty(Telephone1);
                var isTelephone2 = !string.IsNullOrEmpty(Telephone2);
                var isEmail = !string.IsNullOrEmpty(Email);

                if (isTelephone1)
                {
                    result += "\"at0021\":\"" + Telephone1 + "\"";
                }

                if (isTelephone2)
                {
                    result += (isTelephone1 ? "," : string.Empty) + "\"at0022\":\"" + Telephone2 + "\"";
                }

                if (isEmail)
                {
                    // A comma precedes the email only when a phone pair came before. With
                    // Telephone1 empty, Telephone2 "2" and Email "e", the result is
                    // {"at0022":"2","at0024":"e"}; with all three empty it is {}.
                    result += (isTelephone1 || isTelephone2 ? "," : string.Empty) + "\"at0024\":\"" + Email + "\"";
                }

                return "{" + result + "}";
            }

            #endregion
        }
    }
}
