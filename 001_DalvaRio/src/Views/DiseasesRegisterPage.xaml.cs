/*
 * Connects a disease-register page to its view model by giving the view model actions that read
 * and write the answer controls stacked in StackAnswers. These actions add an empty control, copy
 * the typed entries into the Diseases list, or rebuild controls from that list. Each one reaches a
 * control's CustomEntry through the same chain of first children: Grid, StackLayout, StackLayout,
 * then CustomEntry. On iOS, the page also passes the safe-area top inset to the view model as
 * padding.
 */
using DalvaRio.Controls;
using DalvaRio.ViewModels;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using Xamarin.Forms.Xaml;

namespace DalvaRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DiseasesRegisterPage : ContentPage
    {
        public DiseasesRegisterPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            // The actions are assigned only if BindingContext was already set while
            // InitializeComponent ran; otherwise none are wired.
            if (BindingContext is DiseasesRegisterPageViewModel _vm)
            {
                _vm.AddNewAnswer = new Action(() =>
                {
                    // On an empty stack LastOrDefault gives null, which fails the type test and
                    // falls to the plain add below.
                    var temp = StackAnswers.Children.LastOrDefault();

                    if (temp is DiseasAnswerControl)
                    {
                        // A new control is added only when the last control's entry holds text.
                        if (((temp as DiseasAnswerControl).Content as Grid).Children.First() is StackLayout stackInnerContainer &&
                            stackInnerContainer.Children.First() is StackLayout stackEntry &&
                            stackEntry.Children.First() is CustomEntry item && !string.IsNullOrEmpty(item.Text))
                        {
                            StackAnswers.Children.Add(new DiseasAnswerControl());
                        }
                        else
                        {
                            _vm.ShowMessage("Por favor, preencher o campo antes de adicionar outro.");
                        }
                    }
                    else
                    {
                        StackAnswers.Children.Add(new DiseasAnswerControl());
                    }
                });

                _vm.GetAnswers = new Action(() =>
                {
                    // When the switch is off, Diseases is left untouched.
                    if (_vm.IsSwitchToggled)
                    {
                        if (_vm.Diseases.Count > 0)
                        {
                            // Only element 0 is kept before the list is re-collected, so repeated
                            // calls don't pile up entries. For example, [a, b, c] becomes [a] and
                            // then gains each non-empty entry.
                            _vm.Diseases.RemoveRange(1, _vm.Diseases.Count - 1);
                        }

                        foreach (var view in StackAnswers.Children)
                        {
                            if (view is DiseasAnswerControl answerControl)
                            {
                                if (answerControl.Content is Grid grid &&
                                    grid.Children.First() is StackLayout stackInnerContainer &&
                                    stackInnerContainer.Children.First() is StackLayout stackEntry &&
                                    stackEntry.Children.First() is CustomEntry item && !string.IsNullOrEmpty(item.Text))
                                {
                                    _vm.Diseases.Add(item.Text);
                                }
                            }
                        }
                    }
                });

                _vm.UpdateAnswers = new Action(() =>
                {
                    if (_vm.Diseases.Count > 0)
                    {
                        _vm.IsSwitchToggled = true;

                        foreach (var risk in _vm.Diseases)
                        {
                            // IndexOf returns the first match, so a later item equal to the first
                            // is written to DiseasesEntryText rather than getting its own control.
                            if (_vm.Diseases.IndexOf(risk) == 0)
                            {
                                _vm.DiseasesEntryText = risk;
                            }
                            else
                            {
                                var exampleAnswer = new DiseasAnswerControl();
                                // The control just added is the last child, so the chain below
                                // sets its entry. A control with a different layout would make one
                                // of the casts return null and throw.
                                StackAnswers.Children.Add(exampleAnswer);
                                (((((StackAnswers.Children.LastOrDefault() as DiseasAnswerControl).Content as Grid)
                                    .Children.First() as StackLayout).Children.First() as StackLayout).Children.First() as CustomEntry).Text = risk;
                            }
                        }
                    }
                });
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (Xamarin.Forms.Device.RuntimePlatform == Device.iOS)
            {
                if (BindingContext is DiseasesRegisterPageViewModel _vm)
                {
                    // On each appearance, the top inset becomes the view model's top padding.
                    var safeInsets = On<iOS>().SafeAreaInsets();
                    _vm.CustomTopPadding = new Thickness(0, safeInsets.Top, 0, 0);
                }
            }
        }
    }
}
