// Stands in for Xamarin.Essentials.Placemark (the Xamarin.Essentials package is not used here):
// the address parts of a place, as a geocoding lookup returns them.
namespace Xamarin.Essentials
{
    public class Placemark
    {
        /// <summary>State, e.g. "São Paulo".</summary>
        public string AdminArea { get; set; }

        /// <summary>County or municipality.</summary>
        public string SubAdminArea { get; set; }

        /// <summary>City.</summary>
        public string Locality { get; set; }
    }
}
