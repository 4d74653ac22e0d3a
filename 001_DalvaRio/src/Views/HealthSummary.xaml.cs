/*
 * Builds a health summary page in code and fills it from a partner model. The constructor first
 * calls InitializeComponent, which turns on Prism view-model autowiring and assembles the whole
 * control tree. Only after that is BindingContext cast to HealthSummaryViewModel and given partner
 * data and visibility flags. Every text, visibility and tap command in the tree binds by property
 * path to that view model, so the page shows whatever the view model holds.
 */
using System;
using System.Linq;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Microcharts;
using DalvaRio.ViewModels;
using Prism.Mvvm;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HealthSummary : ContentPage
    {
        /// <summary>
        /// InitializeComponent fills these with the title and value labels for blood type, weight
        /// and height, and CreateMeasure places each pair in one column.
        /// </summary>
        private Label lb1;
        private Label lb2;
        private Label lb3;
        private Label lb4;
        private Label lb5;
        private Label lb6;

        public HealthSummary(Models.PartnerModel partner)
        {
            // Sets Visibility
            InitializeComponent();
            // Thickness(15, 0) is 15 on the left and right with no top or bottom; Android also
            // gets 10 on the top and bottom.
            Thickness margin = new Thickness(15, 0);
            if (Device.RuntimePlatform == Device.Android)
            {
                margin = new Thickness(15, 10);
            }

            // BindingContext can only be cast here because InitializeComponent already enabled
            // autowiring. The Count check keeps FirstOrDefault from returning null, so only the
            // first contact is shown, and the flag reveals the name, phone and email labels.
            if (partner.EmergencyContacts.Count > 0)
            {
                var emergencyPerson = partner.EmergencyContacts.FirstOrDefault();
                ((HealthSummaryViewModel)BindingContext).EmergencyPerson = emergencyPerson;
                ((HealthSummaryViewModel)BindingContext).EmergencyContactsIsVisible = true;
            }

            // A null array and an empty array both skip this branch, so the flag is not set here.
            if (partner.ListOfAllergy != null && partner.ListOfAllergy.Length > 0)
            {
                ((HealthSummaryViewModel)BindingContext).ListOfAllergyIsVisible = true;
                lb1 = new Label { Text = "Medicamentos em Uso", Style = (Style)FindResource("SecondTitle"), Margin = margin };
                lb2 = new Label { Margin = margin};

                lb2.SetBinding(Label.TextProperty, "ListOfMedicines");
            }

            // The medicine text and its flag feed the ListOfMedicines info label in the medicine
            // section.
            if (partner.ListOfMedicines != null && partner.ListOfMedicines.Length > 0)
            {
                ((HealthSummaryViewModel)BindingContext).ListOfMedicinesIsVisible = true;
                ((HealthSummaryViewModel)BindingContext).ListOfMedicines = partner.ListOfMedicines;
            }
        }

        /// <summary>
        /// Stacks a header, four tappable sections split by grey lines, a three-column measures
        /// grid and an attachments button inside one ScrollView. The autowire flag is set before
        /// any binding, so every path below resolves against the view model.
        /// </summary>
        private void InitializeComponent()
        {
            SetValue(ViewModelLocator.AutowireViewModelProperty, true);

            var backButton = new Image
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Source = new FontImageSource
                {
                    Glyph = "\uE408",
                    Color = Color.White,
                    FontFamily = (string)FindResource("FontGoogleMaterial")
                }
            };
            backButton.GestureRecognizers.Add(CreateTapGesture("TapBack"));

            var backContainer = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0)
            };
            backContainer.Children.Add(backButton);

            var topBar = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(10),
                Padding = new Thickness(0),
                HeightRequest = 50
            };
            topBar.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            topBar.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            topBar.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            topBar.Children.Add(backContainer);

            var userImage = new CachedImage
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit,
                CacheDuration = TimeSpan.Zero,
                HeightRequest = 115,
                Margin = new Thickness(0, 15),
                WidthRequest = 90,
                DownsampleToViewSize = true
            };
            userImage.SetBinding(CachedImage.SourceProperty, "UserImage");
            userImage.Transformations.Add(new CircleTransformation());
            userImage.GestureRecognizers.Add(CreateTapGesture("TapSettings"));

            var userName = new Label
            {
                Style = (Style)FindResource("SecondTitle"),
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.FromHex("#00A2C0")
            };
            userName.SetBinding(Label.TextProperty, "UserName");

            var userSex = new Image
            {
                HeightRequest = 20,
                WidthRequest = 20,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            userSex.SetBinding(Image.SourceProperty, "UserSex");

            var userAge = new Label
            {
                Style = (Style)FindResource("SecondTitle"),
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                TextColor = Color.FromHex("#5F5F5F")
            };
            userAge.SetBinding(Label.TextProperty, "UserAge");

            var sexAndAge = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            sexAndAge.Children.Add(userSex);
            sexAndAge.Children.Add(userAge);

            var userInfo = new StackLayout
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(15),
                Padding = new Thickness(0)
            };
            userInfo.Children.Add(userName);
            userInfo.Children.Add(sexAndAge);

            var userInfoContainer = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                Padding = new Thickness(0)
            };
            userInfoContainer.Children.Add(userInfo);

            var headerContent = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                Padding = new Thickness(0)
            };
            headerContent.Children.Add(topBar);
            headerContent.Children.Add(userImage);
            headerContent.Children.Add(userInfoContainer);

            var header = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                Padding = new Thickness(0)
            };
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            header.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            header.Children.Add(new Image
            {
                Source = "partner_background_header",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.Fill,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(0)
            });
            header.Children.Add(headerContent);

            var emergencySection = CreateSection();
            emergencySection.GestureRecognizers.Add(CreateTapGesture("TapEmergencyPersonPage"));
            emergencySection.Children.Add(CreateSectionTitle("Contato de Emergencia:"));
            emergencySection.Children.Add(CreateInfoLabel("EmergencyPersonName", "EmergencyContactsIsVisible", null));
            emergencySection.Children.Add(CreateInfoLabel("EmergencyPersonPhone", "EmergencyContactsIsVisible", null));
            emergencySection.Children.Add(CreateInfoLabel("EmergencyPersonEmail", "EmergencyContactsIsVisible", null));
            var newEmergencyContact = CreateHintLabel("Clique para inserir um novo contato de emergencia", "EnterAccountPageIsVisible", null);
            newEmergencyContact.FontAttributes = FontAttributes.Bold;
            emergencySection.Children.Add(newEmergencyContact);

            var historySection = CreateSection();
            historySection.Children.Add(CreateSectionTitle("Antecedentes de saúde:"));
            historySection.Children.Add(CreateInfoLabel("ListOfDiseases", "ListOfDiseasesIsVisible", "TapListOfHealthHistory"));
            historySection.Children.Add(CreateHintLabel("Clique para inserir um novo antecedente", "EnterNewDiseaseIsVisible", "TapNewHealthHistory"));

            var allergySection = CreateSection();
            allergySection.Children.Add(CreateSectionTitle("Alergias:"));
            allergySection.Children.Add(CreateInfoLabel("ListOfAllergy", "ListOfAllergyIsVisible", "TapListOfAllergy"));
            allergySection.Children.Add(CreateHintLabel("Clique para inserir uma nova alergia", "EnterNewAllergyIsVisible", "TapNewAllergy"));

            var medicineSection = CreateSection();
            medicineSection.Children.Add(CreateSectionTitle("Medicamentos em uso:"));
            medicineSection.Children.Add(CreateInfoLabel("ListOfMedicines", "ListOfMedicinesIsVisible", "TapListOfMedicine"));
            medicineSection.Children.Add(CreateHintLabel("Clique para inserir um novo medicamento", "EnterNewMedicineIsVisible", "TapNewMedicine"));

            lb1 = CreateMeasureTitle("Tipo Sanguíneo");
            lb2 = CreateMeasureValue("TypeOfBlood");
            lb3 = CreateMeasureTitle("Peso");
            lb4 = CreateMeasureValue("WeightInfo");
            lb5 = CreateMeasureTitle("Altura");
            lb6 = CreateMeasureValue("HeightInfo");

            var measures = new Grid
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            measures.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            measures.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            measures.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            measures.Children.Add(CreateMeasure(0, "TapBlood", lb1, lb2));
            measures.Children.Add(CreateMeasure(1, "TapWeight", lb3, lb4));
            measures.Children.Add(CreateMeasure(2, "TapHeight", lb5, lb6));

            var details = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                Padding = new Thickness(0)
            };
            details.Children.Add(emergencySection);
            details.Children.Add(CreateSeparator(LayoutOptions.FillAndExpand));
            details.Children.Add(historySection);
            details.Children.Add(CreateSeparator(LayoutOptions.FillAndExpand));
            details.Children.Add(allergySection);
            details.Children.Add(CreateSeparator(LayoutOptions.FillAndExpand));
            details.Children.Add(medicineSection);
            details.Children.Add(CreateSeparator(LayoutOptions.CenterAndExpand));
            details.Children.Add(measures);

            var attachmentsButton = new Button
            {
                VerticalOptions = LayoutOptions.Start,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Button)),
                Text = "Anexos",
                WidthRequest = 15,
                Margin = new Thickness(20, 5, 20, 10),
                BorderRadius = 13,
                TextColor = Color.FromHex("#1B9AC8"),
                BorderWidth = 1,
                HeightRequest = 40,
                BackgroundColor = Color.White,
                BorderColor = Color.FromHex("#1B9AC8"),
                FontFamily = (string)FindResource("Carnas"),
                CornerRadius = 24
            };
            attachmentsButton.SetBinding(Button.CommandProperty, "TapExam");

            var scrollContent = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                Spacing = 0
            };
            scrollContent.Children.Add(header);
            scrollContent.Children.Add(details);
            scrollContent.Children.Add(attachmentsButton);

            var scroll = new ScrollView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                Content = scrollContent
            };

            var root = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            root.Children.Add(scroll);

            Content = root;
        }

        /// <summary>
        /// Callers cast the result to Style or string, so an OnPlatform font entry has to be
        /// reduced to a plain string first.
        /// </summary>
        private static object FindResource(string key)
        {
            var resource = Application.Current.Resources[key];
            // The font keys hold OnPlatform<string>; their value for this platform is the font name.
            return resource is OnPlatform<string> onPlatform ? (string)onPlatform : resource;
        }

        /// <summary>
        /// Only the path is bound here, so the command is looked up on whatever BindingContext the
        /// element inherits.
        /// </summary>
        private static TapGestureRecognizer CreateTapGesture(string commandPath)
        {
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            return tap;
        }

        private static StackLayout CreateSection()
        {
            return new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 0, 0, 15),
                Padding = new Thickness(15, 0),
                Spacing = 10
            };
        }

        /// <summary>
        /// A StackLayout 1 unit high with a background colour draws as a line; the last separator
        /// above the measures is centred instead of stretched.
        /// </summary>
        private static StackLayout CreateSeparator(LayoutOptions horizontalOptions)
        {
            return new StackLayout
            {
                HorizontalOptions = horizontalOptions,
                Margin = new Thickness(0, 0, 0, 15),
                HeightRequest = 1,
                BackgroundColor = Color.FromHex("#C5C5C5")
            };
        }

        private static Label CreateSectionTitle(string text)
        {
            return new Label
            {
                Text = text,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = Color.FromHex("#5F5F5F"),
                Style = (Style)FindResource("SecondTitle")
            };
        }

        /// <summary>
        /// Text and visibility are both bound. A null commandPath leaves the label untappable, as
        /// the emergency labels are; there the whole section carries the tap.
        /// </summary>
        private static Label CreateInfoLabel(string textPath, string visiblePath, string commandPath)
        {
            var label = new Label
            {
                TextColor = Color.FromHex("#0068AC"),
                FontSize = 14,
                MinimumHeightRequest = 100,
                Style = (Style)FindResource("Description")
            };
            label.SetBinding(Label.TextProperty, textPath);
            label.SetBinding(VisualElement.IsVisibleProperty, visiblePath);
            if (commandPath != null)
            {
                label.GestureRecognizers.Add(CreateTapGesture(commandPath));
            }
            return label;
        }

        /// <summary>
        /// The text is fixed and the label shows only while the view model's flag is true.
        /// </summary>
        private static Label CreateHintLabel(string text, string visiblePath, string commandPath)
        {
            var label = new Label
            {
                Text = text,
                TextColor = Color.FromHex("#0068AC"),
                FontSize = 14,
                MinimumHeightRequest = 100,
                Style = (Style)FindResource("InfoAttract")
            };
            label.SetBinding(VisualElement.IsVisibleProperty, visiblePath);
            if (commandPath != null)
            {
                label.GestureRecognizers.Add(CreateTapGesture(commandPath));
            }
            return label;
        }

        private static Label CreateMeasureTitle(string text)
        {
            return new Label
            {
                Style = (Style)FindResource("SecondTitle"),
                Text = text,
                TextColor = Color.FromHex("#6A6A6A"),
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(10)
            };
        }

        private static Label CreateMeasureValue(string textPath)
        {
            var label = new Label
            {
                Style = (Style)FindResource("Description"),
                TextColor = Color.FromHex("#6A6A6A"),
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(10)
            };
            label.SetBinding(Label.TextProperty, textPath);
            return label;
        }

        /// <summary>
        /// For example, column 1 with TapWeight, lb3 and lb4 becomes the middle cell. The tap is on
        /// the whole stack, so tapping either the title or the value runs the command.
        /// </summary>
        private static StackLayout CreateMeasure(int column, string commandPath, Label title, Label value)
        {
            var measure = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                Spacing = 0
            };
            Grid.SetColumn(measure, column);
            measure.GestureRecognizers.Add(CreateTapGesture(commandPath));
            measure.Children.Add(title);
            measure.Children.Add(value);
            return measure;
        }
    }
}
