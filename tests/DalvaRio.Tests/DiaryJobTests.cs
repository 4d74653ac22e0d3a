// Diary and measurement jobs, and the timeline: the diary day by day, sync now, recording
// each measurement from its chart with its points, the charts over a period, all records by day → hour → detail,
// favourites; then the rules they rest on: what each form refuses and the period arithmetic of the charts.
using System;
using System.Globalization;
using System.Linq;
using DalvaRio.Service.AsyncOff.Models;
using Xunit;
using static DalvaRio.Tests.Records;

namespace DalvaRio.Tests
{
    /// <summary>
    /// Db, OnServer and User come from Records through the using static. Db runs a call on the
    /// app's local data service and returns its result. OnServer lists what the stub server holds
    /// for a resource name.
    /// </summary>
    public class DiaryJobTests
    {
        /// <summary>
        /// dd/MM/yyyy is the form in which the diary, chart and timeline screens write a date.
        /// </summary>
        static string Day(DateTime date) => date.ToString("dd/MM/yyyy");

        /// <summary>From a chart: "+", the form's input, ADICIONAR; back on the chart.</summary>
        static string Add(AppHarness app, string input)
        {
            // The input is a script of harness commands, one per line, such as "type TempEntry 95"
            // followed by a line "pick addGlucosePicker JEJUM". An empty script saves the form
            // with its default values, as the water tests rely on.
            app.Tap("TapPlusIcon");
            app.Run(input);
            return app.Tap("ADICIONAR");
        }

        [Fact]
        public void DiaryShowsTheRecordsOfTheDayPickedOnTheWeekStrip()
        {
            using (var app = SignIn.Start())
            {
                // Nine days back is more than a week from today, so the day is reached through the
                // date picker before its number is tapped on the strip.
                var day = DateTime.Today.AddDays(-9);
                app.OpenChart("Água");
                // The form's date field is set with a "date" command in yyyy-MM-dd, so the water
                // record is saved on that past day instead of today.
                Add(app, "date \"Adicionar Consumo de Água\" " + day.ToString("yyyy-MM-dd"));
                app.Back();
                app.Tap("Hoje");
                app.Date("picker", day.ToString("yyyy-MM-dd"));

                app.Tap(day.ToString("dd"));
                // Until waits until the screen holds that day's date heading, then returns the
                // screen.
                var diary = app.Until(Day(day));
                // The day shows the 250 ml default as 0,25 L, and weight, with no record, shows
                // "--".
                Assert.Contains("- Água\n    0,25\n    L", diary);
                Assert.Contains("- Peso\n    --", diary);
                // Tapping the water row from the diary opens its chart on the day picked, not on
                // today.
                Assert.Contains(Day(day), app.Tap("Água"));
            }
        }

        [Fact]
        public void SyncSendsTheUnsyncedRowsAndReceivesTheServersOnes()
        {
            using (var app = SignIn.Start())
            {
                app.OpenChart("Água");
                // An empty script saves the form's default amount, which the server later returns
                // as 250.
                Add(app, "");
                app.Back();
                app.Tap("Hoje");

                app.Tap("sincIcon");
                // Single makes sure that exactly one row reached the server.
                var sent = OnServer("fluid_input").Single();
                var water = Db(d => d.GetListOfLiquidInfoByUserUuidAndStatusAsync(User, false)).Single();
                Assert.True(water.SyncStatus);
                // After the upload, the local row is marked as synced and carries the
                // compositionUuid the server gave it.
                Assert.Equal((string)sent["compositionUuid"], water.ObjectUuid);

                // A phone without the row (a new install) gets it back from the server.
                Db(d => d.DeleteInfoByIdAsync<LiquidInfo>(water.Id));
                // The local row was deleted just before this sync, so the only copy is the one on
                // the server.
                app.Tap("sincIcon");
                var received = Db(d => d.GetListOfLiquidInfoByUserUuidAndStatusAsync(User, false)).Single();
                Assert.Equal(250, received.Value);
                // The downloaded row has the same value and the same uuid as the deleted one.
                Assert.Equal(water.ObjectUuid, received.ObjectUuid);
                // The server still holds exactly one row, so the downloaded row was not sent back
                // as a new record.
                Assert.Single(OnServer("fluid_input"));
                app.Until("- Água\n    0,25");
            }
        }

        /// <summary>
        /// Each row gives the tile, the chart title, the form script, the success toast, the text
        /// of the last record, the ScoreOf key and the points expected. Weight is the only row that
        /// expects 3 points; every other row expects 1.
        /// </summary>
        [Theory]
        [InlineData("Água", "Água", "tap TapPlusButton", "Água adicionada com Sucesso.", "0,5\n  L", "Liquid", 1)]
        [InlineData("Peso", "Peso", "type WeightEntry 72.5", "Peso adicionado com Sucesso.", "72,5\n  kg", "Weight", 3)]
        [InlineData("Atividades Físicas", "Exercícios Físicos", "type \"Entre com a atividade\" Corrida\ntype 60 30", "Exercício adicionado com Sucesso.", "30\n  MIN", "PhysicalActivity", 1)]
        [InlineData("Glicemia", "Glicemia", "type TempEntry 95\npick addGlucosePicker JEJUM", "Glicemia adicionada com sucesso.", "95\n  mg/DL", "Glucose", 1)]
        [InlineData("Pressão Arterial", "Pressão", "tap \"Braço esquerdo\"\ntap Sentado", "Pressão adicionada com sucesso.", "100x80\n  mmHg", "BloodPressure", 1)]
        [InlineData("Sono", "Sono", "tap GreyStar", "Novo registro de sono adicionado com sucesso.", "8:0\n  h", "Sleep", 1)]
        [InlineData("Temperatura", "Temperatura", "type TempEntry 36.5", "Temperatura adicionada com sucesso.", "36,5\n  °C", "Temperature", 1)]
        [InlineData("Batimentos", "Batimentos Cardiacos", "type TempEntry 72", "Frequencia cardiaca adicionada com sucesso.", "72\n  bpm", "HeartRate", 1)]
        public void EachMeasurementIsAddedFromItsChartWithItsPoints(string tile, string title, string input, string toast, string last, string scoreOf, int points)
        {
            using (var app = SignIn.Start())
            {
                var chart = app.OpenChart(tile);
                Assert.Contains("=== ChartGenericPage", chart);
                Assert.Contains("<" + title + ">", chart);
                // A fresh account has no records, so each chart opens on its empty message.
                Assert.Contains("Nenhum Registro Adicionado", chart);

                chart = Add(app, input);
                Assert.Contains("=== ChartGenericPage", chart);
                Assert.Contains("toast: " + toast, chart);
                Assert.Contains("Último Registro\n  " + last, chart);
                // Single with ScoreOf picks the one score row of this measurement type and fails
                // if there is none or more than one.
                var score = Db(d => d.GetListOfScoresAsync()).Single(s => s.ScoreOf == scoreOf);
                Assert.Equal(points, score.ScoreValue);
            }
        }

        /// <summary>
        /// Each row gives a first input with the message it should raise and, where the form has
        /// another check, a second input with its message. Temperature is refused both at 20 and at
        /// 50.
        /// </summary>
        [Theory]
        [InlineData("Peso", "type WeightEntry 0", "O peso informado é inválido.", null, null)]
        [InlineData("Atividades Físicas", "type 60 30", "O campo tipo de exercício deve ser preenchido.",
            "type \"Entre com a atividade\" Corrida\ntype 60 4", "A duração informada é inválida.")]
        [InlineData("Glicemia", "type TempEntry 95", "Selecione o tipo de GLICEMIA.",
            "type TempEntry 0\npick addGlucosePicker JEJUM", "A quantidade informada é inválida.")]
        [InlineData("Pressão Arterial", "", "Selecione uma localização.", "tap \"Braço esquerdo\"", "Selecione uma postura.")]
        [InlineData("Sono", "", "Por favor, informe a qualidade do sono", null, null)]
        [InlineData("Temperatura", "type TempEntry 20", "A temperatura informada é inválida.", "type TempEntry 50", "A temperatura informada é inválida.")]
        [InlineData("Batimentos", "type TempEntry 0", "O valor informado é inválido.", null, null)]
        public void EachFormRefusesWhatItsCodeRefuses(string tile, string input, string message, string input2, string message2)
        {
            using (var app = SignIn.Start())
            {
                app.OpenChart(tile);
                // Add taps ADICIONAR itself, so the alert is read straight from the screen it
                // returns.
                Assert.Contains("--- alert \"Alerta\" ---\n  " + message, Add(app, input));
                if (input2 != null)
                {
                    // The alert is closed first, so that the second script types into the form and
                    // not into the alert.
                    app.Tap("Ok");
                    app.Run(input2);
                    Assert.Contains("--- alert \"Alerta\" ---\n  " + message2, app.Tap("ADICIONAR"));
                }
                // Only DailyAccess may be among the scores, which shows that no refused form
                // awarded points.
                Assert.DoesNotContain(Db(d => d.GetListOfScoresAsync()), s => s.ScoreOf != "DailyAccess");
            }
        }

        [Fact]
        public void ChartShowsTheRecordsOfThePeriodAndTheChevronsMoveIt()
        {
            using (var app = SignIn.Start())
            {
                var weekAgo = DateTime.Today.AddDays(-7);
                app.OpenChart("Glicemia");
                Add(app, "type TempEntry 95\npick addGlucosePicker JEJUM");
                // The second record is dated seven days back. With weeks starting on Sunday, that
                // date always falls in the week before the current one.
                Add(app, "date \"Novo Registro de Glicemia\" " + weekAgo.ToString("yyyy-MM-dd") + "\ntype TempEntry 140\npick addGlucosePicker JEJUM");

                // On the week tab the chart line holds only this week's value, 95.
                var week = app.Tap("S");
                Assert.Contains(" 95", Line(week, "chart:"));
                Assert.DoesNotContain(" 140", Line(week, "chart:"));
                // One step back shows only last week's 140.
                week = app.Tap("TapLeftChevron");
                Assert.Contains(" 140", Line(week, "chart:"));
                Assert.DoesNotContain(" 95", Line(week, "chart:"));
                // Back from the form, the chart shows the week on show again.
                week = Add(app, "type TempEntry 100\npick addGlucosePicker JEJUM");
                Assert.Contains(" 140", Line(week, "chart:"));
                Assert.DoesNotContain(" 95", Line(week, "chart:"));
                // The day tab charts the day the chevrons moved to, after another tab too.
                app.Tap("D");
                app.Tap("TapLeftChevron");
                app.Tap("S");
                // After a step back on the day tab and a visit to the week tab, the day tab is
                // expected on yesterday, where the 140 from a week ago cannot be charted.
                Assert.DoesNotContain(" 140", Line(app.Tap("D"), "chart:"));
                // The plus button still opens the glucose form after the tab switches.
                Assert.Contains("=== AddGlucosePage", app.Tap("TapPlusIcon"));
            }
        }

        [Fact]
        public void PeriodsAreDayWeekFromSundayMonthAndYearAndTheChevronsStepOneBackAndForth()
        {
            var today = DateTime.Today;
            // Sunday is 0 in DayOfWeek, so subtracting the weekday gives the Sunday that starts
            // this week. Example: a Wednesday (3) goes back three days, and a Sunday stays on
            // itself.
            var sunday = today.AddDays(-(int)today.DayOfWeek);
            // Each tuple gives the tab, its label now, and its label after one step back. Month
            // names follow the current culture's "MMMM" format.
            var periods = new[]
            {
                ("D", Day(today), Day(today.AddDays(-1))),
                ("S", Day(sunday) + " a " + Day(sunday.AddDays(6)), Day(sunday.AddDays(-7)) + " a " + Day(sunday.AddDays(-1))),
                ("M", today.ToString("MMMM"), today.AddMonths(-1).ToString("MMMM")),
                ("A", today.ToString("yyyy"), today.AddYears(-1).ToString("yyyy")),
            };
            using (var app = SignIn.Start())
            {
                app.OpenChart("Peso");
                foreach (var (tab, current, previous) in periods)
                {
                    var chart = app.Tap(tab);
                    Assert.Contains("<TapLeftChevron>\n  " + current + "\n", chart);
                    Assert.Contains("<TapLeftChevron>\n  " + previous + "\n  <TapRightChevron>\n", app.Tap("TapLeftChevron"));
                    // Stepping forward returns to the current period, where the right chevron is
                    // disabled because no later period can be shown.
                    Assert.Contains("<TapLeftChevron>\n  " + current + "\n  <TapRightChevron> [disabled]", app.Tap("TapRightChevron"));
                }
            }
        }

        [Fact]
        public void StepsAndDistanceChartsShowTheDaysSteps()
        {
            using (var app = SignIn.Start())
            {
                // The rows the pedometer saves: 1500 steps, 0.82 m each; the chart stays in metres.
                Db(d => d.SaveStepTableAsync(new StepTable { StepValue = 1500, StepDistance = 1230, StepUnit = "m", UserUuid = User, RegisterDate = DateTime.Now }));
                // The step row was saved straight into the store, so the diary is opened through
                // its tab for the charts to load it.
                app.Tap("DiaryImage");

                var steps = app.Tap("Passos");
                Assert.Contains("=== ChartGenericPointPage", steps);
                Assert.Contains(" 1500", Line(steps, "chart:"));
                // The second tab of the steps chart charts the distance in metres, 1230.
                Assert.Contains(" 1230", Line(app.Tap("TapTab2"), "chart:"));
                app.Back();
                var distance = app.Tap("Distância");
                // The distance total turns 1230 m into 1,23 km, while its chart line stays in
                // metres.
                Assert.Contains("Distancia Total\n  1,23\n  km", distance);
                Assert.Contains(" 1230", Line(distance, "chart:"));
            }
        }

        [Fact]
        public void SeatedPressureIsStoredWithTheSittingCode()
        {
            using (var app = SignIn.Start())
            {
                app.OpenChart("Pressão Arterial");
                Add(app, "tap \"Braço esquerdo\"\ntap Sentado");
                // The stored position is compared as the code itself. Only the seated posture is
                // checked here.
                Assert.Equal("at1001", Db(d => d.GetListOfBloodPressureInfoByUserUuidAsync(User)).Single().MeasurementPosition);
            }
        }

        /// <summary>The steps chart opens on today with no later period; the year before ends on its December 31;
        /// the other tab keeps the day the chevrons moved to.</summary>
        [Fact]
        public void StepsChartChevronsKeepTheirPeriod()
        {
            using (var app = SignIn.Start())
            {
                // One row is dated January 1 of this year and the other yesterday, both at noon,
                // away from the edges of their days.
                Db(d => d.SaveStepTableAsync(new StepTable { StepValue = 1000, StepDistance = 820, StepUnit = "m", UserUuid = User, RegisterDate = new DateTime(DateTime.Today.Year, 1, 1, 12, 0, 0) }));
                Db(d => d.SaveStepTableAsync(new StepTable { StepValue = 500, StepDistance = 410, StepUnit = "m", UserUuid = User, RegisterDate = DateTime.Today.AddDays(-1).AddHours(12) }));
                app.Tap("DiaryImage");
                // The steps chart opens on today, so the right chevron is disabled.
                Assert.Contains("<TapRightChevron> [disabled]", app.Tap("Passos"));
                app.Tap("A");
                // The year before the current one must not show the January 1 row of this year.
                Assert.DoesNotContain(" 1000", Line(app.Tap("TapLeftChevron"), "chart:"));
                app.Tap("D");
                // On the day tab, one step back shows yesterday's 500 steps.
                Assert.Contains(" 500", Line(app.Tap("TapLeftChevron"), "chart:"));
                // Switching to the distance tab keeps yesterday, which shows the same row's 410 m.
                Assert.Contains(" 410", Line(app.Tap("TapTab2"), "chart:"));
            }
        }

        [Fact]
        public void AllRecordsAreListedByDayThenHourThenDetail()
        {
            using (var app = SignIn.Start())
            {
                app.OpenChart("Batimentos");
                Add(app, "type TempEntry 72");

                // All records are grouped by day, with a count label followed by the date.
                Assert.Contains("- 1 registro\n    " + Day(DateTime.Today), app.Tap("Mostrar Todos os Dados"));
                // Opening the day group lists its records by value and unit.
                Assert.Contains("- 72 bpm", app.Tap("1 registro"));
                app.Tap("72 bpm");
                // Until waits until the detail shows its manufacturer line, since the page fills
                // in after it opens.
                var detail = app.Until("Fabricante\n  Google");
                Assert.Contains("=== ChartDataDetailPage", detail);
                Assert.Contains("Fonte\n  Android", detail);
            }
        }

        [Fact]
        public void FavouriteSwitchIsKeptForTheMeasurement()
        {
            using (var app = SignIn.Start())
            {
                app.OpenChart("Temperatura");
                Add(app, "type TempEntry 37");

                Assert.Contains("{_switch} on", app.Toggle("_switch"));
                app.Back();
                app.Tap("Temperatura");
                app.Until("{_switch} on");
                // Turning the switch on both adds a favourite-status row for the type and sets
                // Favorite on the saved record.
                Assert.True(Db(d => d.GetFavoriteStatusByUserUuidandTypeAsync(User, "Temperature")).Status);
                Assert.True(Db(d => d.GetListOfTemperatureInfoByUserUuidAndStatusAsync(User, false)).Single().Favorite);

                // Switched off, it stays off at the next opening.
                app.Toggle("_switch");
                app.Back();
                Assert.Contains("{_switch} off", app.Tap("Temperatura"));
                // Turning it off removes the status row, so the lookup returns null and not a row
                // with a false status.
                Assert.Null(Db(d => d.GetFavoriteStatusByUserUuidandTypeAsync(User, "Temperature")));
            }
        }

        [Fact]
        public void TimelineMergesTheRecordsByMonth()
        {
            using (var app = SignIn.Start())
            {
                // A month back is always a different month from today, so each record has a month
                // group of its own.
                var lastMonth = DateTime.Today.AddMonths(-1);
                app.OpenChart("Água");
                Add(app, "");
                app.Back();
                app.Tap("Glicemia");
                Add(app, "date \"Novo Registro de Glicemia\" " + lastMonth.ToString("yyyy-MM-dd") + "\ntype TempEntry 100\npick addGlucosePicker JEJUM");
                app.Back();

                var timeline = app.Tap("Timeline");
                Assert.Contains("=== TimelineNewPage", timeline);
                // The timeline labels each record under the short month name ("MMM"): water as
                // Água 0,25L, glucose as Glicose with mg/dl in lower case.
                Assert.Contains("- " + DateTime.Today.ToString("MMM") + "\n    Água 0,25L\n    " + Day(DateTime.Today), timeline);
                Assert.Contains("- " + lastMonth.ToString("MMM") + "\n    Glicose 100 mg/dl\n    " + Day(lastMonth), timeline);
            }
        }

        /// <summary>
        /// Returns the first line, trimmed, that starts with the prefix, matched by ordinal
        /// comparison. It returns an empty string when no line matches, so the asserts never get
        /// null.
        /// </summary>
        static string Line(string screen, string start) =>
            screen.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.StartsWith(start, StringComparison.Ordinal)) ?? "";
    }
}
