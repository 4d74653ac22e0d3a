/*
 * Builds a list of label/value rows describing the device for display. It reports whether four
 * motion and environment sensors can be used, plus six fields read from `DeviceInfo`. The
 * constructor runs every probe synchronously. The order of those calls fixes the row order in
 * `ListData`. Each sensor probe briefly starts and stops its sensor and turns a
 * `FeatureNotSupportedException` into "Indisponível". `TapBack` returns to the previous page.
 */
using DalvaRio.Utils;
using Newtonsoft.Json;
using Prism.Navigation;
using System;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Windows.Input;
using Prism.Commands;
using System.Collections.ObjectModel;
using DalvaRio.Models;
using DalvaRio.Service;

namespace DalvaRio.ViewModels
{
    public class DataPhonePageViewModel : Models.BaseNavigationViewModel
    {
        /// <summary>
        /// A separate copy of the service, used by `TapBack`.
        /// </summary>
        INavigationService _navigationService;

        /// <summary>
        /// None of these speeds is assigned, so every `Start` call receives the default
        /// `SensorSpeed` enum value.
        /// </summary>
        Xamarin.Essentials.SensorSpeed speedSensor;
        Xamarin.Essentials.SensorSpeed speedGyro;
        Xamarin.Essentials.SensorSpeed speedBaro;
        Xamarin.Essentials.SensorSpeed speedMag;
        public Models.DataGenericSampleModel Sample;

        private string _title = "Dados";
        public string Title
        {
            get { return _title; }
            set
            {
                SetProperty(ref _title, value);
            }
        }

        /// <summary>
        /// Each sensor string is empty until its probe runs, then holds "Disponível" or
        /// "Indisponível".
        /// </summary>
        private string _deviceGiro = "";
        public string DeviceGiro
        {
            get { return _deviceGiro; }
            set
            {
                SetProperty(ref _deviceGiro, value);
            }
        }

        private string _deviceAccel = "";
        public string DeviceAccel
        {
            get { return _deviceAccel; }
            set
            {
                SetProperty(ref _deviceAccel, value);
            }
        }

        private string _deviceBaro = "";
        public string DeviceBaro
        {
            get { return _deviceBaro; }
            set
            {
                SetProperty(ref _deviceBaro, value);
            }
        }

        private string _deviceMag = "";
        public string DeviceMag
        {
            get { return _deviceMag; }
            set
            {
                SetProperty(ref _deviceMag, value);
            }
        }

        private Color _navigationBarColor = Color.FromHex("#1b9ac8");
        public Color NavigationBarColor
        {
            get { return _navigationBarColor; }
            set { SetProperty(ref _navigationBarColor, value); }
        }
        
        private Color _backButtonColor = Color.White;
        public Color BackButtonColor
        {
            get => _backButtonColor; 
            set => SetProperty(ref _backButtonColor, value); 
            
        }

        private Color _titleColor = Color.White;
        public Color TitleColor
        {
            get { return _titleColor; }
            set { SetProperty(ref _titleColor, value); }
        }

        /// <summary>
        /// Rows are appended, never removed, and the view sees each `Add` through the collection's
        /// change notifications.
        /// </summary>
        private ObservableCollection<DeviceData> _listData = new ObservableCollection<DeviceData>();
        public ObservableCollection<DeviceData> ListData
        {
            get { return _listData; }
            private set
            {
                SetProperty(ref _listData, value);
            }
        }

        /// <summary>
        /// Call order gives the row order. Acelerômetro and Giroscópio come first, then the six
        /// `CellInfo` rows, then Barômetro and Magnetômetro, for 10 rows in all.
        /// </summary>
        public DataPhonePageViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
            GetAccel();
            GetGyro();
            CellInfo();
            GetBarometer();
            GetMagnetometer();

        }

        /// <summary>
        /// Availability is judged by whether `Start` throws `FeatureNotSupportedException`. No
        /// reading is taken.
        /// </summary>
        public void GetAccel()
        {
            try
            {
                // If the accelerometer is already being monitored, it is stopped here and counted
                // as available. Monitoring started elsewhere therefore ends when this page is
                // built.
                if (Accelerometer.IsMonitoring)
                {
                    Accelerometer.Stop();
                    DeviceAccel = "Disponível";
                }
                else
                {
                    // Starting and then stopping at once is enough to surface the
                    // unsupported-feature exception without leaving the sensor running.
                    Accelerometer.Start(speedSensor);
                    Accelerometer.Stop();
                    DeviceAccel = "Disponível";
                }
            }
            catch (FeatureNotSupportedException ex)
            {
                DeviceAccel = "Indisponível";
            }
            finally
            {
                // The row is added whether or not the probe threw. An exception other than
                // `FeatureNotSupportedException` still adds a row holding the previous value of
                // `DeviceAccel`, which is "" on the first run.
                ListData.Add(new DeviceData("Acelerômetro", DeviceAccel));
            }
        }

        /// <summary>
        /// These values are read straight from `Xamarin.Essentials` `DeviceInfo` with no error
        /// handling. `Platform`, `Idiom` and `DeviceType` are converted to their string forms for
        /// display.
        /// </summary>
        public void CellInfo()
        {

            var deviceInfo = DeviceInfo.Name;
            var device = DeviceInfo.Model;
            var device2 = DeviceInfo.Manufacturer;
            var deviceInfoPlat = DeviceInfo.Platform;
            var deviceInfoIdi = DeviceInfo.Idiom.ToString();
            var deviceType = DeviceInfo.DeviceType.ToString();

            ListData.Add(new DeviceData("Nome", deviceInfo));
            ListData.Add(new DeviceData("Modelo", device));
            ListData.Add(new DeviceData("Fabricante", device2));
            ListData.Add(new DeviceData("Plataforma", deviceInfoPlat.ToString()));
            ListData.Add(new DeviceData("Dispositivo", deviceInfoIdi));
            ListData.Add(new DeviceData("Tipo de Dispositivo", deviceType));
        }

        /// <summary>
        /// Same start/stop probe as `GetAccel`, applied to the gyroscope and writing `DeviceGiro`.
        /// </summary>
        public void GetGyro()
        {
            try
            {
                if (Gyroscope.IsMonitoring)
                {
                    Gyroscope.Stop();
                    DeviceGiro = "Disponível";
                }
                else
                {
                    Gyroscope.Start(speedGyro);
                    Gyroscope.Stop();
                    DeviceGiro = "Disponível";
                }
            }
            catch (FeatureNotSupportedException ex)
            {
                DeviceGiro = "Indisponível"; 
            }
            finally
            {
                ListData.Add(new DeviceData("Giroscópio", DeviceGiro));
            }
        }

        /// <summary>
        /// Same probe pattern for the barometer, writing `DeviceBaro`.
        /// </summary>
        public void GetBarometer()
        {
            try
            {
                if (Barometer.IsMonitoring)
                {
                    Barometer.Stop();
                    DeviceBaro = "Disponível";
                }
                else
                {
                    Barometer.Start(speedBaro);
                    Barometer.Stop();
                    DeviceBaro = "Disponível";
                }
            }
            catch (FeatureNotSupportedException ex)
            {
                DeviceBaro = "Indisponível";
            }
            finally
            {
                ListData.Add(new DeviceData("Barômetro", DeviceBaro));
            }
        }

        /// <summary>
        /// Same probe pattern for the magnetometer, writing `DeviceMag`.
        /// </summary>
        public void GetMagnetometer()
        {
            try
            {
                if (Magnetometer.IsMonitoring)
                {
                    Magnetometer.Stop();
                    DeviceMag = "Disponível";
                }
                else
                {
                    Magnetometer.Start(speedMag);
                    Magnetometer.Stop();
                    DeviceMag = "Disponível";
                }
            }
            catch (FeatureNotSupportedException ex)
            {
                DeviceMag = "Indisponível";
            }
            finally
            {
                ListData.Add(new DeviceData("Magnetômetro", DeviceMag));
            }
        }

        /// <summary>
        /// Pops the current page through the stored service copy.
        /// </summary>
        public ICommand TapBack => new Command(async () =>
            {
                await _navigationService.GoBackAsync();
            });
    }
}
