/*
 * Shows the details of one recorded data sample on a detail page. Prism navigation hands over a
 * page configuration and the sample. OnNavigatedTo stores them, may run the delete callback, and
 * then calls LoadPageCaracteristics. That method copies the sample's fields into bindable
 * properties, turning dates into text with the current culture. Each setter goes through
 * SetProperty, so the bound view is notified of every change, and TapBack returns to the previous
 * page.
 */
using Acr.UserDialogs;
using Microcharts;
using Microsoft.AppCenter.Analytics;
using DalvaRio.Models;
using Prism.Navigation;
using SkiaSharp;
using System;
using System.Globalization;
using System.Windows.Input;
using Xamarin.Forms;
using Color = Xamarin.Forms.Color;

namespace DalvaRio.ViewModels
{
     /// <summary>
     /// The base class receives the navigation service, and a copy is also kept here for TapBack.
     /// </summary>
     public class ChartDataDetailPageViewModel : BaseNavigationViewModel
     {
         public ChartDataDetailPageViewModel(INavigationService navigationService) : base(navigationService)
         {
             _navigationService = navigationService;
         }

         /// <summary>
         /// Both of these are filled only from navigation parameters in OnNavigatedTo.
         /// LoadPageCaracteristics reads them without null checks, so both must be set before it
         /// runs.
         /// </summary>
         public ChartPageConfiguration PageConfiguration;
         public DataGenericSampleModel Sample;

         public DateTime CurrentDate;
         public DateTime _startPeriod;
         public DateTime _endPeriod;
         public string _periodTapped;

         /// <summary>
         /// Invoked only when the "hasDelete" parameter is true. It has to be assigned before
         /// navigation reaches this page, because Invoke on an unassigned field throws.
         /// </summary>
         public Action FillDelete;

         /// <summary>
         /// Default shown until LoadPageCaracteristics replaces it with the detail-page title.
         /// </summary>
         private string _title = "Gráfico";
         public string Title
         {
             get
             {
                 return _title;
             }
             set
             {
                 SetProperty(ref _title, value);
             }
         }

         /// <summary>
         /// Starts transparent and takes the configuration's NavigationColor once the sample loads.
         /// </summary>
         private Color _navigationBarColor = Color.Transparent;
         public Color NavigationBarColor
         {
             get
             {
                 return _navigationBarColor;
             }
             set
             {
                 SetProperty(ref _navigationBarColor, value);
             }
         }

         private string _textKindLabel = "Generic";
         public string TextKindLabel
         {
             get
             {
                 return _textKindLabel;
             }
             set
             {
                 SetProperty(ref _textKindLabel, value);
             }
         }

         private string _dataAmount;
         public string DataAmount
         {
             get
             {
                 return _dataAmount;
             }
             set
             {
                 SetProperty(ref _dataAmount, value);
             }
         }

         private string _startDate;
         public string StartDate
         {
             get
             {
                 return _startDate;
             }
             set
             {
                 SetProperty(ref _startDate, value);
             }
         }

         private string _endDate;
         public string EndDate
         {
             get
             {
                 return _endDate;
             }
             set
             {
                 SetProperty(ref _endDate, value);
             }
         }

         private string _source;
         public string Source
         {
             get
             {
                 return _source;
             }
             set
             {
                 SetProperty(ref _source, value);
             }
         }

         private string _updateDate;
         public string UpdateDate
         {
             get
             {
                 return _updateDate;
             }
             set
             {
                 SetProperty(ref _updateDate, value);
             }
         }

         private string _deviceName;
         public string DeviceName
         {
             get
             {
                 return _deviceName;
             }
             set
             {
                 SetProperty(ref _deviceName, value);
             }
         }

         private string _deviceManufacturer;
         public string DeviceManufacturer
         {
             get
             {
                 return _deviceManufacturer;
             }
             set
             {
                 SetProperty(ref _deviceManufacturer, value);
             }
         }

         private string _deviceModel;
         public string DeviceModel
         {
             get
             {
                 return _deviceModel;
             }
             set
             {
                 SetProperty(ref _deviceModel, value);
             }
         }

         /// <summary>
         /// Set by the constructor and used only by TapBack.
         /// </summary>
         INavigationService _navigationService;

         /// <summary>
         /// Every read of this property builds a new Command that pops this page off the navigation
         /// stack.
         /// </summary>
         public override ICommand TapBack
         {
             get
             {
                 return new Command(() =>
                 {
                     _navigationService.GoBackAsync();
                 });
             }
         }

         /// <summary>
         /// Fills every displayed property from Sample and PageConfiguration, so it must run only
         /// after both are set.
         /// </summary>
         public void LoadPageCaracteristics()
         {
             this.NavigationBarColor = this.PageConfiguration.NavigationColor;
             this.Title = "Dados Registrados";
             this.TextKindLabel = "Detalhes da amostra";
             this.DataAmount = this.Sample.DataAmount;
             // The pieces are joined with " de ": day as two digits, abbreviated month name, then
             // year and 24-hour time. Day 5 at 14:07:09 gives "05 de <month> de <year> 14:07:09",
             // and the month name comes from the current culture.
             this.StartDate = this.Sample.StartDate.ToString("dd", CultureInfo.CurrentCulture) + " de " + this.Sample.StartDate.ToString("MMM", CultureInfo.CurrentCulture) + " de " + this.Sample.StartDate.ToString("yyyy HH:mm:ss", CultureInfo.CurrentCulture);
             this.EndDate = this.Sample.EndDate.ToString("dd", CultureInfo.CurrentCulture) + " de " + this.Sample.EndDate.ToString("MMM", CultureInfo.CurrentCulture) + " de " + this.Sample.EndDate.ToString("yyyy HH:mm:ss", CultureInfo.CurrentCulture);
             this.Source = this.Sample.Source;
             // "f" is the culture's full date pattern with short time, so seconds are dropped,
             // unlike the start and end dates.
             this.UpdateDate = this.Sample.UpdateDate.ToString("f", CultureInfo.CurrentCulture);
             this.DeviceName = this.Sample.DeviceName;
             this.DeviceManufacturer = this.Sample.DeviceManufacturer;
             this.DeviceModel = this.Sample.DeviceModel;
         }

         /// <summary>
         /// Each parameter is taken only when its key exists and its value is not null, so a
         /// missing value keeps the earlier one. The display loads only when a Sample arrives.
         /// PageConfiguration must have come in this or an earlier navigation, or loading fails on
         /// its NavigationColor.
         /// </summary>
         public override void OnNavigatedTo(INavigationParameters parameters)
         {
             if (parameters.ContainsKey("chartPageConfiguration") && parameters.GetValue<ChartPageConfiguration>("chartPageConfiguration") != null)
             {
                 this.PageConfiguration = parameters.GetValue<ChartPageConfiguration>("chartPageConfiguration");
             }
             if (parameters.ContainsKey("Sample") && parameters.GetValue<DataGenericSampleModel>("Sample") != null)
             {
                 this.Sample = parameters.GetValue<DataGenericSampleModel>("Sample");
                 // A missing key skips the callback; when present, the flag is read as a bool.
                 if (parameters.ContainsKey("hasDelete") && parameters.GetValue<bool>("hasDelete"))
                 {
                     // Runs before the labels are filled, so the delete option is set up even if
                     // loading the display fails.
                     this.FillDelete.Invoke();
                 }
                 this.LoadPageCaracteristics();
             }
         }
     }
}
