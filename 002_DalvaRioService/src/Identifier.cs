/*
 * Carries two identifier strings and renders them by hand as a JSON object, writing ID first and
 * omitting any value that is null or empty.
 */
#region namespaces
using Newtonsoft.Json;
#endregion

namespace DalvaRio.Service
{
    namespace APIObjects
    {               
        public class Identifier
        {
            #region properties
            public string CPF { get; set; }

            public string ID { get; set; }

			/// <summary>
			/// {"ID":"Valor","CPF":"Valor2"}
			/// </summary>
			/// <returns>The string.</returns>
			public override string ToString()
			{
                string result = string.Empty;

                var isId = !string.IsNullOrEmpty(ID);

                if(isId)
                    result += "\"ID\":\"" + ID + "\"";

                // A comma is added only when ID was written, so CPF alone gives {"CPF":"v"} and
                // both empty give {}.
                if (!string.IsNullOrEmpty(CPF)) 
                    result += (isId? "," : string.Empty) + "\"CPF\":\"" + CPF + "\"";

                return "{" + result + "}";
            }
			#endregion
		}
    }
}
