/*
 * Shows one day's records in time order and opens a record's details on tap. The base
 * OnNavigatedTo runs first to apply the page configuration, and then the received day subset
 * replaces Samples. The constructor replaces the base command, so a tap sends the record itself
 * rather than filtering by date.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DalvaRio.Models;
using Prism.Navigation;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    /// <summary>
    /// The records of the day tapped on ChartDataByDayPage ("listOfSamples"), by hour. Tapping
    /// one opens its details.
    /// </summary>
    public class ChartDataByHourPageViewModel : ChartDataByDayPageViewModel
    {
        public ChartDataByHourPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            GoNextPage = new Command<DataGenericSampleModel>(async (sample) =>
            {
                var navParameters = new NavigationParameters();
                navParameters.Add("chartPageConfiguration", PageConfiguration);
                navParameters.Add("Sample", sample);
                await navigationService.NavigateAsync("ChartDataDetailPage", navParameters);
            });
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            if (parameters.ContainsKey("listOfSamples"))
            {
                Samples = parameters.GetValue<List<DataGenericSampleModel>>("listOfSamples");
                // Records are sorted oldest first within the day. The label becomes that day's
                // date only when the list isn't empty; otherwise it keeps its default text.
                VisibleItens = new ObservableCollection<DataGenericSampleModel>(Samples.OrderBy(arg => arg.StartDate));
                if (Samples.Any())
                    TextKindLabel = Samples.First().StartDate.ToString("dd/MM/yyyy");
            }
        }
    }
}
