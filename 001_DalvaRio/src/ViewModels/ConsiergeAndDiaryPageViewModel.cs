/*
 * Drives a screen with two tabs, "Consierge" and "Diary", plus a footer, and routes taps from it
 * to other pages through the navigation service inherited from the base view model. The two tab
 * commands swap four colour properties and two grid-visibility flags. The background colour of
 * each tab doubles as its "selected" flag: `#CCCCCC` means not selected. Tapping an unselected tab
 * selects it and deselects the other. The remaining commands only navigate, some of them passing
 * chart parameters built by `NavigationDiary`. The footer and title properties hold fixed initial
 * values that a bound view can read or overwrite.
 */
using DalvaRio.Models;
using DalvaRio.Service;
using DalvaRio.Utils;
using Prism.Navigation;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace DalvaRio.ViewModels
{
    public class ConsiergeAndDiaryPageViewModel : BaseNavigationViewModel
    {
        /// <summary>
        /// Initial state has the Consierge tab selected: white text on `#05BCCC`, while Diary shows
        /// black text on `#CCCCCC`. The tap commands test these backgrounds to decide whether to
        /// act.
        /// </summary>
        Color _textConsiergeColor = Color.White;
        Color _consiergeBackgroundColor = Color.FromHex("#05BCCC");
        Color _textDiaryColor = Color.Black;
        Color _diaryBackgroundColor = Color.FromHex("#CCCCCC");


        public Color TextConsiergeColor
        {
            get => _textConsiergeColor;
            set => SetProperty(ref _textConsiergeColor, value);
        }
        public Color ConsiergeBackgroundColor
        {
            get => _consiergeBackgroundColor;
            set => SetProperty(ref _consiergeBackgroundColor, value);
        }
        public Color TextDiaryColor
        {
            get => _textDiaryColor;
            set => SetProperty(ref _textDiaryColor, value);
        }
        public Color DiaryBackgroundColor
        {
            get => _diaryBackgroundColor;
            set => SetProperty(ref _diaryBackgroundColor, value);
        }

        /// <summary>
        /// These two flags are kept opposite by `TapConsierge` and `TapDiary`. At start the
        /// Consierge grid is shown and the Diary grid is hidden.
        /// </summary>
        bool _isGridConsiergeVisible = true;
        public bool IsGridConsiergeVisible
        {
            get => _isGridConsiergeVisible;
            set => SetProperty(ref _isGridConsiergeVisible, value);
        }

        private bool _isGridDiaryVisible = false;
        public bool IsGridDiaryVisible
        {
            get => _isGridDiaryVisible;
            set => SetProperty(ref _isGridDiaryVisible, value);
        }

        /// <summary>
        /// This selects the Consierge tab. For example, after `TapDiary` has run, the Consierge
        /// background is `#CCCCCC`. A tap then restores white-on-`#05BCCC` for Consierge,
        /// black-on-`#CCCCCC` for Diary, and swaps the grid flags. Tapping while Consierge is
        /// already selected changes nothing.
        /// </summary>
        public ICommand TapConsierge => new Command(() =>
        {
            // This reads the backing field, not the property, but both hold the same value because
            // every write goes through the setter. Only a `#CCCCCC` background, meaning the tab is
            // unselected, lets the swap run.
            if (_consiergeBackgroundColor == Color.FromHex("#CCCCCC"))
            {
                TextConsiergeColor = Color.White;
                // `Color.FromHex` accepts the hex without a leading '#'. The resulting colour is
                // not `#CCCCCC`, so later taps treat this tab as selected.
                ConsiergeBackgroundColor = Color.FromHex("05BCCC");
                IsGridConsiergeVisible = true;


                TextDiaryColor = Color.Black;
                DiaryBackgroundColor = Color.FromHex("#CCCCCC");
                IsGridDiaryVisible = false;
            }
        });

        bool _syncIconIsVisible;
        public bool SyncIconIsVisible
        {
            get => _syncIconIsVisible;
            set => SetProperty(ref _syncIconIsVisible, value);
        }

        /// <summary>
        /// This mirrors `TapConsierge` with the roles reversed. It acts only while Diary's
        /// background is `#CCCCCC`, so a second tap on an already-selected Diary tab does nothing.
        /// </summary>
        public ICommand TapDiary => new Command(() =>
        {
            if (DiaryBackgroundColor == Color.FromHex("#CCCCCC"))
            {
                TextDiaryColor = Color.White;
                DiaryBackgroundColor = Color.FromHex("05BCCC");
                IsGridDiaryVisible = true;


                TextConsiergeColor = Color.Black;
                ConsiergeBackgroundColor = Color.FromHex("#CCCCCC");
                IsGridConsiergeVisible = false;
            }
        });

        /// <summary>
        /// Navigates by page name only, with no parameters.
        /// </summary>
        public ICommand MyDoctorTap => new Command(async () =>
        {
            await navigationService.NavigateAsync("MyDoctorPage");
        });

        /// <summary>
        /// Goes to the same destination with the same parameters as the "Steps" case of
        /// `TapGeneric`.
        /// </summary>
        public ICommand TapSteps => new Command(async () =>
        {
            await navigationService.NavigateAsync("ChartGenericPointPage", NavigationDiary.GetStepParameters() as NavigationParameters);
        });

        /// <summary>
        /// The command parameter is compared by its string form against fixed keys. Any key not
        /// listed falls to `default` and navigates nowhere.
        /// </summary>
        public ICommand TapGeneric => new Command(async (parameter) =>
        {
            switch (parameter.ToString())
            {
                case "MyDoctor":
                    break;
                case "Consultation":
                    await navigationService.NavigateAsync("TimelinePage");
                    break;
                case "Medicines":
                    await navigationService.NavigateAsync("MedicinesPage");
                    break;
                case "Chat":
                    await navigationService.NavigateAsync("TeamChatPage");
                    break;
                case "Water":
                    // All measurement charts share `ChartGenericPage` and differ only in the
                    // parameters from `NavigationDiary`. The `as` cast passes null if the returned
                    // object is not a `NavigationParameters`.
                    await navigationService.NavigateAsync("ChartGenericPage", NavigationDiary.GetWaterParameters() as NavigationParameters);
                    break;
                case "Weight":
                    await navigationService.NavigateAsync("ChartGenericPage", NavigationDiary.GetWeightParameters() as NavigationParameters);
                    break;
                case "PhysicalExercises":
                    await navigationService.NavigateAsync("ChartGenericPage", NavigationDiary.GetPhysicalExercisesParameters() as NavigationParameters);
                    break;
                case "Glucose":
                    await navigationService.NavigateAsync("ChartGenericPage", NavigationDiary.GetGlucoseParameters() as NavigationParameters);
                    break;
                case "BloodPressure":
                    await navigationService.NavigateAsync("ChartGenericPage", NavigationDiary.GetBloodPressureParameters() as NavigationParameters);
                    break;
                case "Sleep":
                    await navigationService.NavigateAsync("ChartGenericPage", NavigationDiary.GetSleepParameters() as NavigationParameters);
                    break;
                case "Attachments":
                    await navigationService.NavigateAsync("AttachmentPage");
                    break;
                case "Temperature":
                    await navigationService.NavigateAsync("ChartGenericPage", NavigationDiary.GetTemperatureParameters() as NavigationParameters);
                    break;
                case "HeartRate":
                    await navigationService.NavigateAsync("ChartGenericPage", NavigationDiary.GetHeartRateParameters() as NavigationParameters);
                    break;
                case "HealthHistory":
                    await navigationService.NavigateAsync("HealthHistoryPage");
                    break;
                case "Allergy":
                    await navigationService.NavigateAsync("AllergyPage");
                    break;
                case "Report":
                    await navigationService.NavigateAsync("ReportFiltersPage");
                    break;
                case "Height":
                    await navigationService.NavigateAsync("HeightPage");
                    break;
                // Steps and Distance open `ChartGenericPointPage` rather than `ChartGenericPage`.
                case "Steps":
                    await navigationService.NavigateAsync("ChartGenericPointPage", NavigationDiary.GetStepParameters() as NavigationParameters);
                    break;
                case "Distance":
                    await navigationService.NavigateAsync("ChartGenericPointPage", NavigationDiary.GetDistanceParameters() as NavigationParameters);
                    break;
                default:
                    break;
            }

        });

        /* --- TODAY ICONS  --- */
        private bool _footerTodayIconsIsEnable = true;
        /// <summary>
        /// These footer setters raise `PropertyChanged` on every assignment, even when the value is
        /// unchanged. The Today and Timeline flags start true and the Information flag starts
        /// false.
        /// </summary>
        public bool FooterTodayIconsIsEnable
        {
            get { return _footerTodayIconsIsEnable; }
            set
            {
                _footerTodayIconsIsEnable = value;
                RaisePropertyChanged("FooterTodayIconsIsEnable");
            }
        }

        private bool _footerInformationIconsIsEnable;
        public bool FooterInformationIconsIsEnable
        {
            get { return _footerInformationIconsIsEnable; }
            set
            {
                _footerInformationIconsIsEnable = value;
                RaisePropertyChanged("FooterInformationIconsIsEnable");
            }
        }
        private bool _footerTimeLineIconsIsEnable = true;
        public bool FooterTimeLineIconsIsEnable
        {
            get { return _footerTimeLineIconsIsEnable; }
            set
            {
                _footerTimeLineIconsIsEnable = value;
                RaisePropertyChanged("FooterTimeLineIconsIsEnable");
            }
        }

        /*FOOTER CONF*/

        private string _title = "Diário";
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                RaisePropertyChanged("Title");
            }
        }

        private Color _todayIcon = Color.LightGray;
        public Color TodayIcon
        {
            get { return _todayIcon; }
            set
            {
                _todayIcon = value;
                RaisePropertyChanged("TodayIcon");
            }
        }

        /// <summary>
        /// The Information icon starts with its own colour, while the Today and Timeline icons
        /// start `LightGray`.
        /// </summary>
        private Color _informationIcon = Color.FromHex("#1da7b7");
        public Color InformationIcon
        {
            get { return _informationIcon; }
            set
            {
                _informationIcon = value;
                RaisePropertyChanged("InformationIcon");
            }
        }

        private Color _timelineIcon = Color.LightGray;
        public Color TimelineIcon
        {
            get { return _timelineIcon; }
            set
            {
                _timelineIcon = value;
                RaisePropertyChanged("TimelineIcon");
            }
        }

        /// <summary>
        /// The service goes to the base class. The commands above reach it through the inherited
        /// `navigationService`.
        /// </summary>
        public ConsiergeAndDiaryPageViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

    }
}
