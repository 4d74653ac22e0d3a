// Stands in for Xamarin.Essentials.Geocoding: reverse geocoding. A position is matched to the nearest place of
// Places (Brazil's state capitals and a few other cities, each with its state) within MaxDistanceKm; farther
// than that, no placemark is found. The Android stand-in may add places.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Geocoding
    {
        /// <summary>A known place: its city, its state (full name) and its centre.</summary>
        public class Place
        {
            public Place(string city, string state, double latitude, double longitude)
            {
                City = city;
                State = state;
                Latitude = latitude;
                Longitude = longitude;
            }

            public string City { get; }

            public string State { get; }

            public double Latitude { get; }

            public double Longitude { get; }
        }

        public static double MaxDistanceKm { get; set; } = 60;

        public static List<Place> Places { get; } = new List<Place>
        {
            new Place("Rio Branco", "Acre", -9.9747, -67.8100),
            new Place("Maceió", "Alagoas", -9.6658, -35.7353),
            new Place("Macapá", "Amapá", 0.0349, -51.0694),
            new Place("Manaus", "Amazonas", -3.1190, -60.0217),
            new Place("Salvador", "Bahia", -12.9714, -38.5014),
            new Place("Fortaleza", "Ceará", -3.7319, -38.5267),
            new Place("Brasília", "Distrito Federal", -15.7939, -47.8828),
            new Place("Vitória", "Espírito Santo", -20.3155, -40.3128),
            new Place("Goiânia", "Goiás", -16.6869, -49.2648),
            new Place("São Luís", "Maranhão", -2.5307, -44.3068),
            new Place("Cuiabá", "Mato Grosso", -15.6014, -56.0979),
            new Place("Campo Grande", "Mato Grosso do Sul", -20.4697, -54.6201),
            new Place("Belo Horizonte", "Minas Gerais", -19.9167, -43.9345),
            new Place("Belém", "Pará", -1.4558, -48.4902),
            new Place("João Pessoa", "Paraíba", -7.1195, -34.8450),
            new Place("Curitiba", "Paraná", -25.4284, -49.2733),
            new Place("Recife", "Pernambuco", -8.0476, -34.8770),
            new Place("Teresina", "Piauí", -5.0920, -42.8038),
            new Place("Rio de Janeiro", "Rio de Janeiro", -22.9068, -43.1729),
            new Place("Natal", "Rio Grande do Norte", -5.7945, -35.2110),
            new Place("Porto Alegre", "Rio Grande do Sul", -30.0346, -51.2177),
            new Place("Porto Velho", "Rondônia", -8.7612, -63.9004),
            new Place("Boa Vista", "Roraima", 2.8235, -60.6758),
            new Place("Florianópolis", "Santa Catarina", -27.5954, -48.5480),
            new Place("São Paulo", "São Paulo", -23.5505, -46.6333),
            new Place("Aracaju", "Sergipe", -10.9472, -37.0731),
            new Place("Palmas", "Tocantins", -10.1840, -48.3336),
            new Place("Campinas", "São Paulo", -22.9099, -47.0626),
            new Place("Santos", "São Paulo", -23.9608, -46.3336),
            new Place("Niterói", "Rio de Janeiro", -22.8832, -43.1034),
            new Place("Uberlândia", "Minas Gerais", -18.9186, -48.2772),
            new Place("Juiz de Fora", "Minas Gerais", -21.7642, -43.3496),
            new Place("Londrina", "Paraná", -23.3045, -51.1696),
            new Place("Joinville", "Santa Catarina", -26.3045, -48.8487),
            new Place("Feira de Santana", "Bahia", -12.2664, -38.9663),
            new Place("Ribeirão Preto", "São Paulo", -21.1775, -47.8103)
        };

        /// <summary>
        /// Unlike Xamarin.Essentials, which asks the platform's geocoder, this answers from Places
        /// alone: each place within MaxDistanceKm of the point gives one placemark, nearest first.
        /// Each placemark sets only AdminArea (the state) and SubAdminArea and Locality (both the
        /// city). A point farther than that from every place gives an empty list.
        /// </summary>
        public static Task<IEnumerable<Placemark>> GetPlacemarksAsync(double latitude, double longitude)
        {
            if (double.IsNaN(latitude) || latitude < -90 || latitude > 90)
                throw new ArgumentOutOfRangeException(nameof(latitude));
            if (double.IsNaN(longitude) || longitude < -180 || longitude > 180)
                throw new ArgumentOutOfRangeException(nameof(longitude));
            List<Place> places;
            lock (Places)
                places = Places.ToList();
            var found = places
                .Select(p => new { Place = p, Distance = DistanceKm(latitude, longitude, p.Latitude, p.Longitude) })
                .Where(p => p.Distance <= MaxDistanceKm)
                .OrderBy(p => p.Distance)
                .Select(p => new Placemark { AdminArea = p.Place.State, SubAdminArea = p.Place.City, Locality = p.Place.City })
                .ToList();
            return Task.FromResult<IEnumerable<Placemark>>(found);
        }

        /// <summary>Great-circle distance in kilometres (haversine).</summary>
        private static double DistanceKm(double lat1, double lon1, double lat2, double lon2)
        {
            const double earthRadiusKm = 6371.0;
            var dLat = ToRadians(lat2 - lat1);
            var dLon = ToRadians(lon2 - lon1);
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(ToRadians(lat1)) * Math.Cos(ToRadians(lat2)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return earthRadiusKm * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        private static double ToRadians(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }
    }
}
