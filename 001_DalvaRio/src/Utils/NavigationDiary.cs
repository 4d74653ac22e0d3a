/*
 * Builds Prism navigation parameters for the diary chart page, with one method per measurement.
 * Each method creates a fresh ChartPageConfiguration whose navigation, selection and graph colors
 * share one hex value. It adds that configuration under the key chartPageConfiguration, and adds
 * the caller's date under currentDate. The receiving page has to read these two exact keys, and
 * the Origin string tells it which measurement the configuration belongs to.
 */
using DalvaRio.Models;
using Prism.Navigation;
using Xamarin.Forms;

namespace DalvaRio.Utils
{
    public static class NavigationDiary
    {
        /// <summary>
        /// Glucose chart, with plus icon page AddGlucosePage. The currentDate entry is added even
        /// when date is null, so both keys are present after every call.
        /// </summary>
        public static NavigationParameters GetGlucoseParameters(string date = null)
        {
            var parameters = new NavigationParameters();
            var chartPageConfiguration = new ChartPageConfiguration
            {
                NavigationColor = Color.FromHex("#aa058a"),
                Title = "Glicemia",
                SelectedColor = Color.FromHex("#aa058a"),
                GraphicColor = Color.FromHex("#aa058a"),
                Origin = "Glucose",
                PlusIconPageName = "AddGlucosePage"
            };
            parameters.Add("chartPageConfiguration", chartPageConfiguration);
            parameters.Add("currentDate", date);
            
            
            return parameters;
        }

        /// <summary>
        /// Medicine chart, with Origin Medicine and plus icon page AddMedicinePage. Each call
        /// builds a new configuration, so changing a returned object does not affect later calls.
        /// </summary>
        public static NavigationParameters GetMedicineParameters(string date = null)
        {
            var parameters = new NavigationParameters();
            var chartPageConfiguration = new ChartPageConfiguration
            {
                NavigationColor = Color.FromHex("#24b4a1"),
                Title = "Medicamentos",
                SelectedColor = Color.FromHex("#24b4a1"),
                GraphicColor = Color.FromHex("#24b4a1"),
                Origin = "Medicine",
                PlusIconPageName = "AddMedicinePage"
            };
            parameters.Add("chartPageConfiguration", chartPageConfiguration);
            parameters.Add("currentDate", date);
            
            return parameters;
        }

        /// <summary>
        /// Water chart; the title string keeps its accent and is passed as written.
        /// </summary>
        public static NavigationParameters GetWaterParameters(string date = null)
        {
            var parameters = new NavigationParameters();
            var chartPageConfiguration = new ChartPageConfiguration
            {
                NavigationColor = Color.FromHex("#4399ef"),
                Title = "Água",
                SelectedColor = Color.FromHex("#4399ef"),
                GraphicColor = Color.FromHex("#4399ef"),
                Origin = "Water",
                PlusIconPageName = "AddWaterPage"
            };
            parameters.Add("chartPageConfiguration", chartPageConfiguration);
            parameters.Add("currentDate", date);
            
            return parameters;
        }

        /// <summary>
        /// Weight chart, with Origin Weight and plus icon page AddWeightPage; the date is passed
        /// through unparsed as a string.
        /// </summary>
        public static NavigationParameters GetWeightParameters(string date = null)
        {
            var parameters = new NavigationParameters();
            var chartPageConfiguration = new ChartPageConfiguration
            {
                NavigationColor = Color.FromHex("#f1c195"),
                Title = "Peso",
                SelectedColor = Color.FromHex("#f1c195"),
                GraphicColor = Color.FromHex("#f1c195"),
                Origin = "Weight",
                PlusIconPageName = "AddWeightPage"
            };
            parameters.Add("chartPageConfiguration", chartPageConfiguration);
            parameters.Add("currentDate", date);
            return parameters;
        }

        /// <summary>
        /// Physical exercise chart: the plus icon page is AddExercisePage while Origin is
        /// PhysicalExercises, so the two names do not follow one pattern.
        /// </summary>
        public static NavigationParameters GetPhysicalExercisesParameters(string date = null)
        {
            var parameters = new NavigationParameters();
            var chartPageConfiguration = new ChartPageConfiguration
            {
                NavigationColor = Color.FromHex("#58c9c9"),
                Title = "Exercícios Físicos",
                SelectedColor = Color.FromHex("#58c9c9"),
                GraphicColor = Color.FromHex("#58c9c9"),
                Origin = "PhysicalExercises",
                PlusIconPageName = "AddExercisePage"
            };
            parameters.Add("chartPageConfiguration", chartPageConfiguration);
            parameters.Add("currentDate", date);
            return parameters;
        }

        /// <summary>
        /// Blood pressure chart: the plus icon leads to AddPressurePage, a name not built from
        /// Origin BloodPressure.
        /// </summary>
        public static NavigationParameters GetBloodPressureParameters(string date = null)
        {
            var parameters = new NavigationParameters();
            var chartPageConfiguration = new ChartPageConfiguration
            {
                NavigationColor = Color.FromHex("#FD6766"),
                Title = "Pressão",
                SelectedColor = Color.FromHex("#FD6766"),
                GraphicColor = Color.FromHex("#FD6766"),
                Origin = "BloodPressure",
                PlusIconPageName = "AddPressurePage"
            };
            parameters.Add("chartPageConfiguration", chartPageConfiguration);
            parameters.Add("currentDate", date);
            return parameters;
        }

        /// <summary>
        /// Sleep chart, with Origin Sleep and plus icon page AddSleepPage.
        /// </summary>
        public static NavigationParameters GetSleepParameters(string date = null)
        {
            var parameters = new NavigationParameters();
            var chartPageConfiguration = new ChartPageConfiguration
            {
                NavigationColor = Color.FromHex("#1f4b67"),
                Title = "Sono",
                SelectedColor = Color.FromHex("#1f4b67"),
                GraphicColor = Color.FromHex("#1f4b67"),
                Origin = "Sleep",
                PlusIconPageName = "AddSleepPage"
            };
            parameters.Add("chartPageConfiguration", chartPageConfiguration);
            parameters.Add("currentDate", date);
            return parameters;
        }

        /// <summary>
        /// Temperature chart, with Origin Temperature and plus icon page AddTemperaturePage.
        /// </summary>
        public static NavigationParameters GetTemperatureParameters(string date = null)
        {
            var parameters = new NavigationParameters();
            var chartPageConfiguration = new ChartPageConfiguration
            {
                NavigationColor = Color.FromHex("#f35305"),
                Title = "Temperatura",
                SelectedColor = Color.FromHex("#f35305"),
                GraphicColor = Color.FromHex("#f35305"),
                Origin = "Temperature",
                PlusIconPageName = "AddTemperaturePage"
            };
            parameters.Add("chartPageConfiguration", chartPageConfiguration);
            parameters.Add("currentDate", date);
            return parameters;
        }

        /// <summary>
        /// Heart rate chart, with Origin HeartRate and plus icon page AddHeartRatePage; the title
        /// is written without an accent.
        /// </summary>
        public static NavigationParameters GetHeartRateParameters(string date = null)
        {
            var parameters = new NavigationParameters();
            var chartPageConfiguration = new ChartPageConfiguration
            {
                NavigationColor = Color.FromHex("#FF9090"),
                Title = "Batimentos Cardiacos",
                SelectedColor = Color.FromHex("#FF9090"),
                GraphicColor = Color.FromHex("#FF9090"),
                Origin = "HeartRate",
                PlusIconPageName = "AddHeartRatePage"
            };
            parameters.Add("chartPageConfiguration", chartPageConfiguration);
            parameters.Add("currentDate", date);
            return parameters;
        }
        
        /// <summary>
        /// Steps chart: Origin is the plural Steps, and no PlusIconPageName is set, so that
        /// property keeps its default value.
        /// </summary>
        public static NavigationParameters GetStepParameters(string date = null)
        {
            var parameters = new NavigationParameters();
            var chartPageConfiguration = new ChartPageConfiguration
            {
                NavigationColor = Color.FromHex("#FF9966"),
                Title = "Passos",
                SelectedColor = Color.FromHex("#FF9966"),
                GraphicColor = Color.FromHex("#FF9966"),
                Origin = "Steps",
            };
            parameters.Add("chartPageConfiguration", chartPageConfiguration);
            parameters.Add("currentDate", date);
            return parameters;
        }
        /// <summary>
        /// Distance chart: it uses the same hex color as Steps and likewise sets no
        /// PlusIconPageName.
        /// </summary>
        public static NavigationParameters GetDistanceParameters(string date = null)
        {
            var parameters = new NavigationParameters();
            var chartPageConfiguration = new ChartPageConfiguration
            {
                NavigationColor = Color.FromHex("#FF9966"),
                Title = "Distancia",
                SelectedColor = Color.FromHex("#FF9966"),
                GraphicColor = Color.FromHex("#FF9966"),
                Origin = "Distance",
            };
            parameters.Add("chartPageConfiguration", chartPageConfiguration);
            parameters.Add("currentDate", date);
            return parameters;
        }
    }
}
