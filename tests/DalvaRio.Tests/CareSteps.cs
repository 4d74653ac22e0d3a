// Shared steps of the partner, clinic search and scheduling tests: the ways in from home, a booking
// made as a user makes it, the server's records, and the addresses the phone was asked to open.
using System;
using System.IO;
using System.Linq;
using DalvaRio.Service;
using DalvaRio.Service.Infra;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DalvaRio.Tests
{
    public static class CareSteps
    {
        /// <summary>Home → "+" → "Novo agendamento" → SEARCH ("Especialidade", "Nome especialista" or "Últimos agendamentos").</summary>
        public static string NewScheduling(this AppHarness app, string search)
        {
            app.Tap("PlusImage");
            app.Tap("Novo agendamento");
            return app.Tap(search);
        }

        /// <summary>"Especialidade": the city (Ribeirão Preto, as pre-chosen) → the modality → the service: ClinicsTabbedPage.</summary>
        public static string SearchSpecialty(this AppHarness app, string modality, string service)
        {
            app.NewScheduling("Especialidade");
            app.Tap("BUSCAR NESTE LOCAL");
            app.Tap(modality);
            return app.Tap(service);
        }

        /// <summary>The online tab moved to the first day after today that falls on one of the weekdays.</summary>
        public static DateTime GoToDay(this AppHarness app, params DayOfWeek[] weekdays)
        {
            if (!app.Screen.Contains("<date_arrow_right.png>"))
                app.Tap("Agendamento Online");
            var day = DateTime.Today.AddDays(1);
            while (!weekdays.Contains(day.DayOfWeek))
                day = day.AddDays(1);
            for (var d = DateTime.Today; d < day; d = d.AddDays(1))
                app.Tap("date_arrow_right.png");
            return day;
        }

        /// <summary>Cardiologia with Dra. Helena Martins (Tuesdays and Thursdays from 14:00) on its next day, at SLOT: CheckoutPage.</summary>
        public static DateTime OpenCheckout(this AppHarness app, string slot = "14:00")
        {
            app.SearchSpecialty("Consulta Particular", "Cardiologia");
            var day = app.GoToDay(DayOfWeek.Tuesday, DayOfWeek.Thursday);
            Assert.Contains("=== CheckoutPage", app.Tap(slot));
            return day.Add(TimeSpan.Parse(slot));
        }

        /// <summary>A booking as the user makes it: CheckoutPage → AGENDAR → CheckoutPage3 → OK (back home).</summary>
        public static DateTime Book(this AppHarness app)
        {
            var when = app.OpenCheckout();
            Assert.Contains("Agendamento realizado com sucesso!", app.Tap("AGENDAR"));
            Assert.Contains("=== MainPage", app.Tap("OK"));
            return when;
        }

        /// <summary>A dependent added from PersonSelectPage's "+" (PersonAddPage), as the user adds one.</summary>
        public static string AddDependent(this AppHarness app, string name)
        {
            app.Tap("TapPlusIcon");
            app.Pick("Sexo", "Masculino");
            app.Type("Nome", name);
            app.Date("Data de Nascimento", "2015-05-10");
            app.Type("E-mail", name.Split(' ')[0].ToLowerInvariant() + "@example.com");
            return app.Tap("Adicionar");
        }

        /// <summary>The schedules the server holds.</summary>
        public static JObject[] Schedules() => StubServer.Store.List("schedules").Cast<JObject>().ToArray();

        /// <summary>The signed-in user's person uuid.</summary>
        public static string Me => DalvaRioApplication.LoginUserInfo.UuidPerson;

        /// <summary>The bonus points kept on the phone.</summary>
        public static int Points() => App.Database.GetListOfAnaliticalScoringAsync().GetAwaiter().GetResult().Sum(s => s.TotalScore);
    }

    /// <summary>What the phone was asked to open (browser, WhatsApp, maps) while it lives: the stand-ins print "open URI".</summary>
    public sealed class Opened : IDisposable
    {
        readonly TextWriter console = Console.Out;
        readonly StringWriter captured = new StringWriter();

        public Opened()
        {
            Console.SetOut(captured);
        }

        public string[] Uris => captured.ToString().Split('\n').Where(l => l.StartsWith("open ")).Select(l => l.Substring(5).Trim()).ToArray();

        public void Dispose()
        {
            Console.SetOut(console);
        }
    }
}
