/*
 * City query in which Page and Size are nullable, so leaving them unset is distinct from sending
 * zero.
 */
namespace DalvaRio.Service.APIRequest
{
    public class CityRequest
	{
		#region Public Properties
		public string Name { get; set; }
		public int? Page { get; set; }
		public int? Size { get; set; }
		public string Sort { get; set; }
		public string Direction { get; set; }

		#endregion
	}
}
