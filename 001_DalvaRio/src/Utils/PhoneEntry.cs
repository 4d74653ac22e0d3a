/*
 * Links a new phone number to the signed-in patient and then starts its validation. Save rebuilds
 * a Patient from the shared DalvaRioApplication.People and LoginUserInfo state, with only the
 * contact phone new, and sends it through ClinicalServices.UpdateOnlyPhoneNumber. On a Created
 * reply it stores the number back in People. It then passes the number, split into area code and
 * subscriber part, to the PhoneValidationPageViewModel bound to the top page of the navigation
 * stack, which sends the code.
 */
using Acr.UserDialogs;
using DalvaRio.Service;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.Infra;
using DalvaRio.Service.Services;
using DalvaRio.ViewModels;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DalvaRio.Utils
{
    public static class PhoneEntry
    {

        /// <summary>
        /// Closes the top popup, sends the patient record with only the phone number changed, and
        /// on success starts code validation on the current page. Any exception hides the loading
        /// dialog and shows the error alert.
        /// </summary>
        public static async Task Save(string phone)
        {
            try
            {
                await PopupNavigation.Instance.PopAsync();

                UserDialogs.Instance.ShowLoading();

                // The other fields are copied from People, so the request resends the existing
                // record. Telephone2 gets "55" placed in front of the entered digits.
                // BirthDay.Value is read directly, so a missing birth date throws and ends in the
                // catch.
                var jsonBody = new Patient
                {
                    FullName = DalvaRioApplication.People.Name,
                    SocialName = DalvaRioApplication.People.NameSocial,
                    Idenifiers = new Identifier
                    {
                        CPF = DalvaRioApplication.People.Cpf
                    },
                    BirthDay = DalvaRioApplication.People.BirthDay.Value.ToString("yyyy-MM-dd"),
                    Status = "Unknown",
                    StatusCode = "ac007",
                    Contacts = new Contact
                    {
                        Telephone2 = $"55{phone}",
                        Email = DalvaRioApplication.LoginUserInfo.Username
                    },
                    HealthProviderIdenti = new Domain
                    {
                        Name = DalvaRioApplication.People.DomainUsed,
                        Value = DalvaRioApplication.People.DomainUsed,
                        ValueText = DalvaRioApplication.People.DomainUsed
                    },
                    Ethnicity = DalvaRioApplication.People.Ethnicity,
                    UserIdentities = new UserIdentities
                    {
                        PersonId = DalvaRioApplication.People.UuidPerson.ToString()
                    }
                };

                using (var response = await ClinicalServices.UpdateOnlyPhoneNumber(jsonBody, DalvaRioApplication.AccessTokenToLogin, DalvaRioApplication.LoginUserInfo))
                {
                    // Only 201 Created counts as success; any other status, 200 included, takes
                    // the error branch.
                    if (response.StatusCode.Equals(HttpStatusCode.Created))
                    {
                        UserDialogs.Instance.HideLoading();
                        // Stored without the "55" prefix; the split below reads it back from
                        // People.
                        DalvaRioApplication.People.Number = phone;
                        await UserDialogs.Instance.AlertAsync(new AlertConfig { Message = "Sucesso ao vincular numero" });

                        var vm = ((Xamarin.Forms.Application.Current.MainPage)
                                    .Navigation.NavigationStack.LastOrDefault()
                                    ).BindingContext as PhoneValidationPageViewModel;

                        // When the top page is bound to any other view model, success ends after
                        // the alert.
                        if (vm != null)
                        {
                            // Expects at least two area-code digits plus nine more, for example
                            // "21987654321" gives ddd "21" and phoneCred "987654321", so UserPhone
                            // becomes "(21) 98765-4321".
                            var ddd = vm._person.DDD = !string.IsNullOrEmpty(DalvaRioApplication.People.Number) ? DalvaRioApplication.People.Number.Substring(0, 2) : null;
                            var phoneCred = vm._person.Telephone = !string.IsNullOrEmpty(DalvaRioApplication.People.Number) ? DalvaRioApplication.People.Number.Substring(2) : null;
                            vm.UserPhone = $"({ddd}) {phoneCred.Substring(0, 5)}-{phoneCred.Substring(5, 4)}";

                            vm.SendValidationCode();
                        }
                    }
                    else
                    {
                        UserDialogs.Instance.HideLoading();
                        await UserDialogs.Instance.AlertAsync(new AlertConfig { Message = "Ocorreu um erro ao vincular seu numero" });
                    }
                }
            }
            catch (Exception)
            {
                UserDialogs.Instance.HideLoading();
                await UserDialogs.Instance.AlertAsync(new AlertConfig { Message = "Ocorreu um erro ao vincular seu numero" });
            }
        }

    }
}
