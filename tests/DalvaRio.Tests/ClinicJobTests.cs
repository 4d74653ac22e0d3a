// Clinic search jobs: by specialty, city and payment modality; by the specialist's name; a price
// or phone revealed; a clinic's details; then the rules they rest on.
using System;
using System.Linq;
using Xunit;

namespace DalvaRio.Tests
{
    /// <summary>
    /// Every test here starts its own signed-in app with SignIn.Start inside a using block, so the
    /// app is disposed when the test ends. Tap, Pick and Type return the screen text, and lines
    /// such as "=== PageName" in that text show which page is open.
    /// </summary>
    public class ClinicJobTests
    {
        [Fact]
        public void SpecialtySearchShowsProfessionalsWithTheirSlots()
        {
            using (var app = SignIn.Start())
            {
                // The search screen comes up with the city picker already set to Ribeirão Preto,
                // so BUSCAR NESTE LOCAL can go on without picking a city.
                var screen = app.NewScheduling("Especialidade");
                Assert.Contains("{PickerCity} Ribeirão Preto", screen);
                // Each step checks the marker of the page it should open, so a wrong turn fails at
                // the step where it happened instead of at the final slot check.
                Assert.Contains("=== PaymentModePage", app.Tap("BUSCAR NESTE LOCAL"));
                Assert.Contains("=== ExamSelectPage", app.Tap("Consulta Particular"));
                Assert.Contains("=== ClinicsTabbedPage", app.Tap("Cardiologia"));
                // GoToDay is given both weekdays, and the slot times checked below are expected on
                // the day it reaches.
                app.GoToDay(DayOfWeek.Tuesday, DayOfWeek.Thursday);
                // GoToDay's result is not used, so the current screen is read again through
                // Screen.
                screen = app.Screen;
                Assert.Contains("Consultório Dra. Helena Martins", screen);
                Assert.Contains("<14:00>", screen);
                Assert.Contains("<17:20>", screen);
            }
        }

        [Fact]
        public void NameSearchOpensTheProfessional()
        {
            using (var app = SignIn.Start())
            {
                // Here the scheduling search starts from the calendar tab, not from the home page
                // as in the specialty test.
                app.Tap("CalendarImage");
                Assert.Contains("=== SearchClinicsPage", app.NewScheduling("Nome especialista"));
                // Five letters is above the four-letter minimum that NameSearchNeedsFourLetters
                // checks, so the list is already filtered when the name is tapped.
                app.Type("Pesquisar", "Helena");
                app.Tap("Dra. Helena Martins");
                app.Pick("Selecione o método de pagamento", "Particular");
                // The payment method is picked first and the service type second; the screen
                // returned by the second pick is the clinic detail.
                var screen = app.Pick("Selecione o tipo de serviço", "Cardiologia");
                Assert.Contains("=== ClinicDetailPage", screen);
                Assert.Contains("Dra. Helena Martins", screen);
                Assert.Contains("Cardiologia", screen);
            }
        }

        [Fact]
        public void PriceAndPhoneAreRevealed()
        {
            using (var app = SignIn.Start())
            {
                // SearchSpecialty is a shortcut for the state, payment and specialty steps that
                // the first test takes tap by tap.
                app.SearchSpecialty("Consulta Particular", "Cardiologia");
                app.GoToDay(DayOfWeek.Tuesday, DayOfWeek.Thursday);
                Assert.Contains("<R$ 250.00>", app.Tap("VER VALOR"));
                // TapBack goes back to the specialty list, so the phone is revealed for a
                // different specialty than the price.
                app.Tap("TapBack");
                app.Tap("Dermatologia");
                Assert.Contains("<(16) 3632-0455>", app.Tap("VER TELEFONE"));
                // Each reveal should leave one audit record on the stub server. Comparing the
                // whole ordered array fails on an extra record, on a missing one, or on the two in
                // reverse order.
                var audits = StubServer.Store.List("audits").Select(a => (string)a["actionAudit"]).ToArray();
                Assert.Equal(new[] { "showPrice", "showPhone" }, audits);
            }
        }

        [Fact]
        public void ClinicDetailShowsTabsAndDays()
        {
            using (var app = SignIn.Start())
            {
                app.SearchSpecialty("Consulta Particular", "Cardiologia");
                var screen = app.Tap("Consultório Dra. Helena Martins");
                Assert.Contains("=== ClinicDetailPage", screen);
                Assert.Contains("Convênios aceitos:", app.Tap("Convênios"));
                Assert.Contains("Atendimento a partir das 08:00", app.Tap("Informações"));
                app.Tap("Horários");
                // This taps TapGoNextDay once for each day from today up to the next Tuesday after
                // today. The day == Today clause keeps a Tuesday today from stopping the loop at
                // once. Example: on a Friday it taps for Friday, Saturday, Sunday and Monday,
                // which is 4 taps. On a Tuesday it taps 7 times.
                for (var day = DateTime.Today; day.DayOfWeek != DayOfWeek.Tuesday || day == DateTime.Today; day = day.AddDays(1))
                    app.Tap("TapGoNextDay");
                Assert.Contains("<14:40>", app.Screen);
            }
        }

        // ---- rules ----

        /// <summary>No state and city: the search does not go on; a day without online slots: none found.</summary>
        [Fact]
        public void SearchNeedsTheCityAndSaysWhenNoneIsFound()
        {
            using (var app = SignIn.Start())
            {
                // Picking only the state below leaves the city empty, which is the case the toast
                // refuses.
                app.NewScheduling("Especialidade");
                app.Pick("PickerState", "Minas Gerais (MG)");
                Assert.Contains("toast: Por favor, selecionar o estado e cidade.", app.Tap("BUSCAR NESTE LOCAL"));
                // Picking São Paulo and then the city fills both fields, so the same button goes
                // on to the payment page.
                app.Pick("PickerState", "São Paulo (SP)");
                app.Pick("PickerCity", "Ribeirão Preto");
                app.Tap("BUSCAR NESTE LOCAL");
                app.Tap("Consulta Particular");
                app.Tap("Dermatologia");
                // No Dermatology professional is expected under the online scheduling tab for this
                // city, so the tab shows its empty message.
                Assert.Contains("Nenhum Profissional encontrado", app.Tap("Agendamento Online"));
            }
        }

        /// <summary>A day from which the search finds nothing shows under its own date, with no times.</summary>
        [Fact]
        public void DayWithNothingFoundShowsNoTimes()
        {
            using (var app = SignIn.Start())
            {
                app.SearchSpecialty("Consulta Particular", "Cardiologia");
                app.Tap("Consultório Dra. Helena Martins");
                app.Tap("Horários");
                // The seeded professionals lose every weekday after the first slots were drawn, so
                // only days loaded from now on come back empty.
                foreach (var calendar in StubServer.Store.SeedList("professionals").SelectMany(p => p["calendars"]))
                    calendar["weekdays"] = new Newtonsoft.Json.Linq.JArray();
                var screen = app.Tap("TapGoNextDay");
                // Tomorrow's date is expected as a heading, in the dd/MM/yyyy form followed by a
                // comma and a space, even though it has no times.
                Assert.Contains(DateTime.Today.AddDays(1).ToString("dd/MM/yyyy") + ", ", screen);
                Assert.DoesNotContain("Próximo Horário", screen);
                // No time in angle brackets may appear, so no slot button is shown for that day.
                Assert.DoesNotMatch(@"<\d\d:\d\d>", screen);
            }
        }

        /// <summary>The name search runs from four letters; fewer leave the whole list.</summary>
        [Theory]
        [InlineData("Hel", true)]
        [InlineData("Hele", false)]
        public void NameSearchNeedsFourLetters(string text, bool everyone)
        {
            using (var app = SignIn.Start())
            {
                app.Tap("CalendarImage");
                app.NewScheduling("Nome especialista");
                var screen = app.Type("Pesquisar", text);
                Assert.Contains("Dra. Helena Martins", screen);
                // Three letters leave the whole list, including a professional whose name does not
                // match. Four letters filter him out, so his presence has to equal the everyone
                // flag.
                Assert.Equal(everyone, screen.Contains("Dr. Paulo Siqueira"));
            }
        }
    }
}
