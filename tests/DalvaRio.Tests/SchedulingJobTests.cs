// Scheduling jobs: book a slot, the upcoming appointments, the calendar, an appointment's details,
// its cancellation; then the attendee rules of PersonSelectPage.
using System;
using System.Linq;
using Xunit;

namespace DalvaRio.Tests
{
    public class SchedulingJobTests
    {
        [Fact]
        public void BookingStoresTheScheduleAndGivesFivePoints()
        {
            using (var app = SignIn.Start())
            {
                // The balance is read before booking, so the check is on the gain of five and not
                // on whatever balance the new account starts with.
                var points = CareSteps.Points();
                var when = app.Book();
                var schedule = Assert.Single(CareSteps.Schedules());
                Assert.Equal(CareSteps.Me, (string)schedule["person"]);
                // The server keeps the time with seconds and no zone, so a slot at 10:45 must read
                // back ending in T10:45:00.
                Assert.Equal(when.ToString("yyyy-MM-dd'T'HH:mm:ss"), (string)schedule["datetimeSchedule"]);
                Assert.Equal("SCHEDULED", (string)schedule["state"]);
                // The flag is stored as the string "1", so it is compared as text.
                Assert.Equal("1", (string)schedule["allowAccessPPS"]);
                Assert.Equal(points + 5, CareSteps.Points());
            }
        }

        [Fact]
        public void LastSchedulesListTheBooking()
        {
            using (var app = SignIn.Start())
            {
                var when = app.Book();
                var screen = app.NewScheduling("Últimos agendamentos");
                Assert.Contains("=== LastSchedulesPage", screen);
                Assert.Contains("Consultório Dra. Helena Martins", screen);
                Assert.Contains(when.ToString("dd/MM/yyyy"), screen);
                Assert.Contains("Agendado", screen);
            }
        }

        [Fact]
        public void CalendarShowsTheBookingOnItsDay()
        {
            using (var app = SignIn.Start())
            {
                var when = app.Book();
                var screen = app.Tap("CalendarImage");
                // The calendar opens on the current month, so a slot that falls next month (say
                // the 2nd, booked on the 30th) needs one page forward; the booking is assumed to
                // be at most one month ahead.
                if (when.Month != DateTime.Today.Month)
                    screen = app.Tap("TapGoNextMonth");
                Assert.Contains("Consultório Dra. Helena Martins", screen);
                // Tapping the day number opens that day's view, which is the one that has the
                // TapGoNextDay control.
                screen = app.Tap(when.Day.ToString());
                Assert.Contains("<TapGoNextDay>", screen);
                Assert.Contains(when.ToString("dd/MM/yyyy"), screen);
                Assert.Contains("Consultório Dra. Helena Martins", screen);
            }
        }

        /// <summary>The server stand-in reads its saved schedules back at its next start (dates stay as written).</summary>
        [Fact]
        public void BookingIsListedAfterASecondStart()
        {
            using (var app = SignIn.Start())
            {
                var when = app.Book();
                // After the restart, both the list and the calendar must show the booking again.
                app.RestartWithServer();
                var screen = app.NewScheduling("Últimos agendamentos");
                Assert.Contains("Consultório Dra. Helena Martins", screen);
                Assert.Contains(when.ToString("dd/MM/yyyy"), screen);
                // TapBack leaves the list and returns to the page that has CalendarImage.
                app.Tap("TapBack");
                screen = app.Tap("CalendarImage");
                if (when.Month != DateTime.Today.Month)
                    screen = app.Tap("TapGoNextMonth");
                Assert.Contains("Consultório Dra. Helena Martins", screen);
            }
        }

        [Fact]
        public void TappingTheBookingOpensItsDetails()
        {
            using (var app = SignIn.Start())
            {
                var when = app.Book();
                app.NewScheduling("Últimos agendamentos");
                var screen = app.Tap("Consultório Dra. Helena Martins");
                Assert.Contains("=== ScheduledServiceDetailPage", screen);
                // The details page shows the time to the minute, unlike the list, which shows only
                // the day.
                Assert.Contains(when.ToString("dd/MM/yyyy HH:mm"), screen);
                Assert.Contains("Cardiologia", screen);
            }
        }

        [Fact]
        public void CancellingNeedsAReasonAndTheListsShowIt()
        {
            using (var app = SignIn.Start())
            {
                app.Book();
                app.NewScheduling("Últimos agendamentos");
                app.Tap("Consultório Dra. Helena Martins");
                app.Tap("CANCELAR CONSULTA");
                // The first tap opened the reason prompt; tapping again with no reason typed gives
                // this refusal.
                Assert.Contains("Por favor, insira o motivo do cancelamento.", app.Tap("CANCELAR CONSULTA"));
                // The alert is dismissed so that the reason field can be typed into.
                app.Tap("Ok");
                app.Type("Por favor, insira o motivo do cancelamento:", "Viagem marcada");
                var screen = app.Tap("CANCELAR CONSULTA");
                Assert.Contains("=== LastSchedulesPage", screen);
                Assert.Contains("Cancelado", screen);
                var schedule = Assert.Single(CareSteps.Schedules());
                Assert.Equal("CANCELED", (string)schedule["state"]);
                Assert.Equal("Viagem marcada", (string)schedule["cancelReason"]);
                // A cancelled appointment's details no longer offer the cancel button.
                Assert.DoesNotContain("CANCELAR CONSULTA", app.Tap("Consultório Dra. Helena Martins"));
                app.Tap("TapBack");
                app.Tap("TapBack");
                // Back on the page that has CalendarImage, the cancelled booking is gone from the
                // calendar.
                Assert.DoesNotContain("Consultório Dra. Helena Martins", app.Tap("CalendarImage"));
            }
        }

        // ---- rules ----

        /// <summary>One person at a time where the calendar takes one: another tap moves the choice.</summary>
        [Fact]
        public void SingleAttendeeCalendarMovesTheChoice()
        {
            using (var app = SignIn.Start())
            {
                app.OpenCheckout();
                app.Tap("TapEditPerson");
                app.AddDependent("Pedro Souza");
                // Ana Souza is the signed-in user (SignIn.Name); tapping Pedro next moves the
                // single choice to him.
                app.Tap("Ana Souza");
                app.Tap("Pedro Souza");
                var screen = app.Tap("CONFIRMAR");
                Assert.Contains("- Pedro Souza", screen);
                Assert.DoesNotContain("- Ana Souza", screen);
                app.Tap("AGENDAR");
                var schedule = Assert.Single(CareSteps.Schedules());
                Assert.NotEqual(CareSteps.Me, (string)schedule["person"]);
                // The schedule is filed under the dependent, while bookedBy keeps the signed-in
                // user who made it.
                Assert.Equal(CareSteps.Me, (string)schedule["bookedBy"]);
            }
        }

        /// <summary>Where the calendar takes two at once, a third tap is ignored and both are booked; an empty choice is refused.</summary>
        [Fact]
        public void ConcomitantCalendarTakesUpToItsLimit()
        {
            using (var app = SignIn.Start())
            {
                app.SearchSpecialty("Consulta Particular", "Hemograma Completo");
                app.GoToDay(DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday, DayOfWeek.Saturday);
                app.Tap("10:45");
                app.Tap("TapEditPerson");
                app.AddDependent("Pedro Souza");
                app.AddDependent("Joana Souza");
                // Confirming before anyone is chosen is refused, even with dependents listed.
                Assert.Contains("toast: Por favor, selecionar pelo menos uma pessoa na lista.", app.Tap("CONFIRMAR"));
                app.Tap("Ana Souza");
                app.Tap("Pedro Souza");
                // This third tap comes after two people are already chosen, so it is ignored.
                app.Tap("Joana Souza");
                var screen = app.Tap("CONFIRMAR");
                Assert.Contains("- Ana Souza", screen);
                Assert.Contains("- Pedro Souza", screen);
                Assert.DoesNotContain("- Joana Souza", screen);
                app.Tap("AGENDAR");
                // One schedule is kept per attendee, so two people give two schedules.
                Assert.Equal(2, CareSteps.Schedules().Length);
            }
        }
    }
}
