/*
 * Backs a search screen with three tabs (appointments, exams and partners). It keeps one source
 * list per tab and projects the active one into a single flat ListViewControlList of
 * ListControlViewModel rows, which the view binds to. The constructor fills the appointment and
 * exam lists with fixed entries through LoadLists. LoadFirstDePara then builds the appointment
 * rows, so the first tab has content before any tap. Each tab command sets the three visibility
 * flags and three highlight colors so that only its own tab is marked, then swaps in a freshly
 * built row collection from its source list. OnNavigatedTo copies an incoming search string into
 * SearchText.
 */
using Microsoft.AppCenter.Analytics;
using DalvaRio.Models;
using DalvaRio.ViewModels;
using DalvaRio.Service.Infra;
using Prism.Mvvm;
using Prism.Navigation;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using Xamarin.Forms;
using DalvaRio.Service.APIObjects;

namespace DalvaRio.ViewModels
{
    public class SearchPageViewModel : BaseNavigationViewModel
    {
        #region Private Fields
                
        /// <summary>
        /// Set once in the constructor and used by TapXCloseSearch and GoClinicPage to move between
        /// pages.
        /// </summary>
        private INavigationService _navigationService;

        private ObservableCollection<Exam> _exams;
        private ObservableCollection<Partner> _partners;
        private ObservableCollection<Appointment> _appointments;
        /// <summary>
        /// Rows currently on screen. Every tab switch and LoadFirstDePara assign a new collection
        /// instead of clearing this one, so the view picks up the change through the property
        /// setter's change notification.
        /// </summary>
        private ObservableCollection<ListControlViewModel> _listViewControlList;
        /// <summary>
        /// Starts true, with the appointment tab color starting highlighted, to match the
        /// appointment rows that LoadFirstDePara builds at construction; keep these initial values
        /// in step with that method.
        /// </summary>
        private bool _appointmentListIsVisible = true;
        private bool _examListIsVisible;
        private bool _partnerListIsVisible;
        /// <summary>
        /// Highlight color of the selected tab; the two unselected tab colors are white.
        /// </summary>
        private Color _querySelectColor = Color.FromHex("#CACACA");
        private Color _examSelectColor = Color.White;
        private Color _partnerSelectColor = Color.White;
        /// <summary>
        /// Starts empty rather than null; within this class only OnNavigatedTo assigns it.
        /// </summary>
        private string _searchText = "";
        #endregion

        #region Public Properties
        public ObservableCollection<Exam> Exams
        {
            get { return _exams; }
            set { SetProperty(ref _exams, value); }
        }

        public ObservableCollection<Partner> Partners
        {
            get { return _partners; }
            set { SetProperty(ref _partners, value); }
        }

        public ObservableCollection<Appointment> Appointments
        {
            get { return _appointments; }
            set { SetProperty(ref _appointments, value); }
        }

        /// <summary>
        /// Replaced wholesale on each tab switch, so a view holding an older instance only sees new
        /// rows through this property's change notification.
        /// </summary>
        public ObservableCollection<ListControlViewModel> ListViewControlList
        {
            get { return _listViewControlList; }
            set { SetProperty(ref _listViewControlList, value); }
        }               

        public bool AppointmentListIsVisible
        {
            get { return _appointmentListIsVisible; }
            set { SetProperty(ref _appointmentListIsVisible, value); }
        }

        public bool ExamListIsVisible
        {
            get { return _examListIsVisible; }
            set { SetProperty(ref _examListIsVisible, value); }
        }

        public bool PartnerListIsVisible
        {
            get { return _partnerListIsVisible; }
            set { SetProperty(ref _partnerListIsVisible, value); }
        }

        public Color QuerySelectColor
        {
            get { return _querySelectColor; }
            set { SetProperty(ref _querySelectColor, value); }
        }

        public Color ExamSelectColor
        {
            get { return _examSelectColor; }
            set { SetProperty(ref _examSelectColor, value); }
        }

        public Color PartnerSelectColor
        {
            get { return _partnerSelectColor; }
            set { SetProperty(ref _partnerSelectColor, value); }
        }
        public string SearchText
        {
            get { return _searchText; }
            set { SetProperty(ref _searchText, value); }
        }

        #endregion

        #region Ctor
        /// <summary>
        /// The three collections must exist before LoadLists adds to them. LoadLists must also run
        /// before LoadFirstDePara, because LoadFirstDePara reads Appointments; swapping the two
        /// calls would leave the first tab with no rows.
        /// </summary>
        public SearchPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;

            Exams = new ObservableCollection<Exam>();
            Partners = new ObservableCollection<Partner>();
            Appointments = new ObservableCollection<Appointment>();

            LoadLists();

            LoadFirstDePara();
        }

        #endregion

        #region Commands
        /// <summary>
        /// A new Command is built on every read of the property; the task from GoBackAsync is not
        /// awaited, so the command returns before navigation completes.
        /// </summary>
        public ICommand TapXCloseSearch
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
        /// Switches to the appointment tab: the flags and colors mark it as the only active tab,
        /// then the rows are rebuilt from Appointments with Address, City and Image blanked. With
        /// the six entries from LoadLists this yields six rows with FieldId 1 through 6.
        /// </summary>
        public ICommand TapAppointmentSelect
        {
            get
            {
                return new Command(() =>
                {
                    this.AppointmentListIsVisible = true;
                    this.ExamListIsVisible = false;
                    this.PartnerListIsVisible = false;
                    this.QuerySelectColor = Color.FromHex("#CACACA");
                    this.ExamSelectColor = Color.White;
                    this.PartnerSelectColor = Color.White;

                    // A fresh collection rather than Clear(), so the setter raises a change for
                    // the swapped list.
                    ListViewControlList = new ObservableCollection<ListControlViewModel>();

                    foreach (Appointment item in this.Appointments)
                    {
                        ListViewControlList.Add(new ListControlViewModel
                        {
                            IsAppointment = true,
                            IsExam = false,
                            IsPartner = false,
                            FieldId = item.IdApointment,
                            Name = item.Name,
                            Description = item.Description,
                            Address = "",
                            City = "",
                            Is24H = false,
                            Image = ""
                        });
                    }

                });
            }
        }

        /// <summary>
        /// Switches to the exam tab the same way, mapping IdExam into FieldId. Those ids (1 to 6
        /// from LoadLists) overlap the appointment ids, so only the IsExam flag tells the rows
        /// apart.
        /// </summary>
        public ICommand TapExamSelect
        {
            get
            {
                return new Command(() =>
                {
                    this.AppointmentListIsVisible = false;
                    this.ExamListIsVisible = true;
                    this.PartnerListIsVisible = false;
                    this.QuerySelectColor = Color.White;
                    this.ExamSelectColor = Color.FromHex("#CACACA");
                    this.PartnerSelectColor = Color.White;

                    ListViewControlList = new ObservableCollection<ListControlViewModel>();

                    foreach (Exam item in this.Exams)
                    {
                       ListViewControlList.Add(new ListControlViewModel
                        {
                            IsAppointment = false,
                            IsExam = true,
                            IsPartner = false,
                            FieldId = item.IdExam,
                            Name = item.Name,
                            Description = item.Description,
                            Address = "",
                            City = "",
                            Is24H = false,
                            Image = ""
                        });
                    }

                });
            }
        }

        /// <summary>
        /// Switches to the partner tab. Partner rows take Address and Image from the partner and
        /// leave Description empty. City and Is24H are not assigned, so they keep their defaults of
        /// null and false.
        /// </summary>
        public ICommand TapPartnerSelect
        {
            get
            {
                return new Command(() =>
                {
                    this.AppointmentListIsVisible = false;
                    this.ExamListIsVisible = false;
                    this.PartnerListIsVisible = true;
                    this.QuerySelectColor = Color.White;
                    this.ExamSelectColor = Color.White;
                    this.PartnerSelectColor = Color.FromHex("#CACACA");


                    ListViewControlList = new ObservableCollection<ListControlViewModel>();

                    // When Partners has no items, the tab shows an empty list.
                    foreach (Partner item in this.Partners)
                    {
                        ListViewControlList.Add(new ListControlViewModel
                        {
                            IsAppointment = false,
                            IsExam = false,
                            IsPartner = true,
                            FieldId = item.Id,
                            Name = item.Name,
                            Description = "",
                            Address = item.Address,
                            Image = item.PartnerImageLogoImage
                        });
                    }
                });
            }
        }
        #endregion

        #region BusinessRules

        /// <summary>
        /// Appends fixed entries to Appointments and Exams, six of each, with ids 1 through 6 in
        /// each list. It only adds, so calling it a second time would duplicate every entry.
        /// </summary>
        public void LoadLists()
        {
            this.Appointments.Add(new Appointment
            {
                IdApointment = 1,
                Name = "Consulta em Clínico Geral",
                Description = "Área que trada dos problemas de saúde em geral, encaminha para outras áreas específicas quando necessário."
            });

            this.Appointments.Add(new Appointment
            {
                IdApointment = 2,
                Name = "Consulta em Clínico Geral (Pronto Atendimento)",
                Description = "Área que trada dos problemas de saúde em geral, encaminha para outras áreas específicas quando necessário. Atendimento em local de emergência"
            });

            this.Appointments.Add(new Appointment
            {
                IdApointment = 3,
                Name = "Consulta com Dermatologista",
                Description = "Área que trata dos problemas de saúde relacionadas a pele."
            });

            this.Appointments.Add(new Appointment
            {
                IdApointment = 4,
                Name = "Consulta com Cardiologista",
                Description = "Área que trata dos problemas cardiológicos de saúde."
            });

            this.Appointments.Add(new Appointment
            {
                IdApointment = 5,
                Name = "Cunsulta com Oftalmologista",
                Description = "A oftalmologia é uma especialidade da medicina que estuda e trata as doenças relacionadas ao olho, à refração e aos olhos e seus anexos."
            });

            this.Appointments.Add(new Appointment
            {
                IdApointment = 6,
                Name = "Consulta com Pneumologista",
                Description = "Área que trata de doenças que afetam os pulmões, como é o caso da pneumonia, bronquite ou da tuberculose, por exemplo."
            });

            this.Exams.Add(new Exam
            {
                IdExam = 1,
                Name = "Hemograma",
                Description = "Exame que avalia as células sanguíneas de um paciente, ou seja, as da série branca e vermelha, contagem de plaquetas, reticulócitos e índices hematológicos."
            });

            this.Exams.Add(new Exam
            {
                IdExam = 2,
                Name = "Mamografia",
                Description = "Exame de rastreio por imagem, que tem como finalidade estudar o tecido mamário. Esse tipo de exame pode detectar um nódulo, mesmo que este ainda não seja palpável."
            });

            this.Exams.Add(new Exam
            {
                IdExam = 3,
                Name = "Eletrocardiograma",
                Description = "Reprodução gráfica da atividade elétrica do coração durante o seu funcionamento, registada a partir da superfície do corpo."
            });

            this.Exams.Add(new Exam
            {
                IdExam = 4,
                Name = "Esofagogastroduodenoscopia",
                Description = "Exame médico que se utiliza de um endoscópio para obter imagens do trato digestivo objetivando o diagnóstico e enventualmente o tratamento de patologias que porventura o acometa."
            });

            this.Exams.Add(new Exam
            {
                IdExam = 5,
                Name = "Dermatoscopia digital",
                Description = "Exame para diagnosticar câncer de pele"
            });

            this.Exams.Add(new Exam
            {
                IdExam = 6,
                Name = "Colonoscopia",
                Description = "Exame endoscópico do intestino grosso e do reto podendo incluir a porção distal do íleo. É realizado principalmente para detecção de pólipos, que podem sofrer transformação para malignidade."
            });
        }

        /// <summary>
        /// Builds the startup rows from Appointments with the same mapping as TapAppointmentSelect,
        /// so the first tab looks the same at startup and after a tap; change the two together.
        /// </summary>
        public void LoadFirstDePara()
        {
            ListViewControlList = new ObservableCollection<ListControlViewModel>();

            foreach (Appointment item in this.Appointments)
            {
                ListViewControlList.Add(new ListControlViewModel
                {
                    IsAppointment = true,
                    IsExam = false,
                    IsPartner = false,
                    FieldId = item.IdApointment,
                    Name = item.Name,
                    Description = item.Description,
                    Address = "",
                    City = "",
                    Is24H = false,
                    Image = ""
                });
            }
        }

        #endregion

        #region Sub Classes

        /// <summary>
        /// One flat row type shared by all three tabs. IsAppointment, IsExam and IsPartner record
        /// which source produced the row, and fields that a source lacks are left blank or at their
        /// defaults. Every setter goes through SetProperty, so bound cells refresh when a value
        /// changes.
        /// </summary>
        public class ListControlViewModel : BindableBase
        {
            private int _fieldId;
            private bool _isAppointment;
            private bool _isExam;
            private bool _isPartner;
            private string _name;
            private string _description;
            private string _address;
            private string _city;
            private bool _is24H;
            private string _image;

            /// <summary>
            /// Holds IdApointment, IdExam or Partner.Id depending on the tab, so it identifies an
            /// item only together with the Is flags.
            /// </summary>
            public int FieldId
            {
                get { return _fieldId; }
                set { SetProperty(ref _fieldId, value); }
            }

            public bool IsAppointment
            {
                get { return _isAppointment; }
                set { SetProperty(ref _isAppointment, value); }
            }

            public bool IsExam
            {
                get { return _isExam; }
                set { SetProperty(ref _isExam, value); }
            }

            public bool IsPartner
            {
                get { return _isPartner; }
                set { SetProperty(ref _isPartner, value); }
            }

            public string Name
            {
                get { return _name; }
                set { SetProperty(ref _name, value); }
            }

            public string Description
            {
                get { return _description; }
                set { SetProperty(ref _description, value); }
            }

            public string Address
            {
                get { return _address; }
                set { SetProperty(ref _address, value); }
            }

            public string City
            {
                get { return _city; }
                set { SetProperty(ref _city, value); }
            }


            public bool Is24H
            {
                get { return _is24H; }
                set { SetProperty(ref _is24H, value); }
            }

            /// <summary>
            /// Filled from PartnerImageLogoImage for partner rows; appointment and exam rows set it
            /// to an empty string.
            /// </summary>
            public string Image
            {
                get { return _image; }
                set { SetProperty(ref _image, value); }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Navigates by the page name ClinicPage; the returned task is not awaited.
        /// </summary>
        public void GoClinicPage()
        {
            _navigationService.NavigateAsync($"ClinicPage");
        }

        #endregion

        #region INavigatedAware

        /// <summary>
        /// Reads SearchText only when that key is present, and other keys are ignored. A value that
        /// is not a string becomes null through the as cast. Assigning SearchText does not rebuild
        /// or filter ListViewControlList in this class.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("SearchText"))
            {
                this.SearchText = parameters["SearchText"] as string;
            }
        }

        #endregion
    }
}
