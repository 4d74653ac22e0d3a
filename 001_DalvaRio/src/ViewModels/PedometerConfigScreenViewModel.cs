/*
 * Backs the pedometer settings screen with height, weight, walked distance and rest time. Each
 * value falls back to a default while its field holds null or zero. Options and Goals supply the
 * fixed choices for rest time and the distance goal. The setters of RestTime and WalkedDist also
 * raise change notices for those lists.
 */
using Acr.UserDialogs;
using DalvaRio.Infra;
using Plugin.Geolocator;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    public class PedometerConfigScreenViewModel : ViewModelBase
    {
        double? _height;
        public double? Height
        {
            get
            {
                // An unset height reads as 153.6. Any assigned value, 0 included, is returned as
                // stored.
                if(_height == null) return 153.6;
                return _height;
            }
            set
            {
                _height = value;
                OnPropertyChanged();
            }
        }

        int _weight;
        public  int  Weight
        {
            get
            {
                // Zero stands for "not set" here, so assigning 0 reads back as 50.
                if (_weight == 0) return 50;
                return _weight;
            }
            set
            {
                _weight = value;
                OnPropertyChanged();
            }
        }

        int _walkedDist;
        public  int  WalkedDist
        {
            get
            {
                if (_walkedDist == 0) return 3;
                return _walkedDist;
            }
            set
            {
                _walkedDist = value;
                OnPropertyChanged();
                OnPropertyChanged("Goals");
            }
        }

        int _restTime;
         public  int  RestTime
         {
            get
            {
                if (_restTime == 0) return 15;
                // The field holds the value minus 14, and the getter adds 14 back. Setting 20
                // stores 6 and reads 20. An untouched field reads 15.
                return _restTime + 14;
            }
            set
            {
                _restTime = value - 14;
                OnPropertyChanged();
                OnPropertyChanged("Options");
            }
         }

         /// <summary>
         /// A new array is built on every read.
         /// </summary>
         public int[] Options { get { return new int[] { 5, 10, 15, 20, 25, 30, 35, 40, 45, 50, 55, 60 }; } }

         public int[] Goals { get { return new int[] { 2, 3, 4, 5, 6, 7, 8, 9 }; } }

        public  PedometerConfigScreenViewModel(INavigationService navigationService) : base(navigationService)
        {
            this.TitlePage = "Configurar pedômetro";
        }
    }
}
