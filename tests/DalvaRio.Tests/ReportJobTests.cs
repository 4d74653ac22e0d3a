// Report jobs: a chart's PDF report and ReportFiltersPage's multi-category report, written with
// SkiaSharp, opened in PdfViewPage and saved as attachments; then the refusals when there is nothing to report.
using System.Linq;
using System.Text;
using Xunit;

namespace DalvaRio.Tests
{
    public class ReportJobTests
    {
        /// <summary>Home ▸ Cartão ▸ Diário (the hub) ▸ Peso chart, with one weight added through its "+".</summary>
        static string WeightChart(AppHarness app)
        {
            app.Run("tap CardImage\ntap DiaryImage\ntap Peso\ntap TapPlusIcon");
            app.Type("WeightEntry", "61");
            return app.Tap("ADICIONAR");
        }

        /// <summary>The one report kept: persisted, a PDF file locally, its composition on the server.</summary>
        static void AssertReportSaved()
        {
            var row = App.Database.GetAttachmentFileAsync().Result.Single(a => a.FileType == "Report");
            Assert.True(row.IsPersisted);
            Assert.StartsWith("%PDF-", Encoding.ASCII.GetString(AttachmentJobTests.LocalCopy(row), 0, 5));
            Assert.True(AttachmentJobTests.OnServer(row.CompositionUuid));
        }

        [Fact]
        public void ChartReportIsWrittenOpenedAndSaved()
        {
            using (var app = SignIn.Start())
            {
                Assert.Contains("chart:", WeightChart(app));
                Assert.Contains("Relatório gerado com sucesso, deseja vizualizar o relatório?", app.Tap("Gerar Relatório"));
                Assert.Contains("=== PdfViewPage", app.Tap("Sim"));
                AssertReportSaved();
            }
        }

        [Fact]
        public void FilteredReportOfSeveralCategoriesIsWrittenOpenedAndSaved()
        {
            using (var app = SignIn.Start())
            {
                WeightChart(app);
                app.Run("back\ntap Relatórios\ntap Peso\ntap Água");
                Assert.Contains("Relatório gerado com sucesso, ir para a pagina de relatórios?", app.Tap("GERAR"));
                Assert.Contains("=== PdfViewPage", app.Tap("Sim"));
                AssertReportSaved();
            }
        }

        /// <summary>Made on return from the form, the report lists each record once: the same file as on a new opening.</summary>
        [Fact]
        public void ChartReportAfterTheFormListsEachRecordOnce()
        {
            using (var app = SignIn.Start())
            {
                app.Run("tap CardImage\ntap DiaryImage\ntap Glicemia");
                foreach (var value in new[] { "137", "92" })
                    app.Run("tap TapPlusIcon\ntype TempEntry " + value + "\npick addGlucosePicker JEJUM\ntap ADICIONAR");
                app.Run("tap \"Gerar Relatório\"\ntap Depois\nback\ntap Glicemia\ntap \"Gerar Relatório\"\ntap Depois");
                var reports = App.Database.GetAttachmentFileAsync().Result.Where(a => a.FileType == "Report").Select(AttachmentJobTests.LocalCopy).ToList();
                Assert.Equal(2, reports.Count);
                Assert.Equal(reports[1], reports[0]);
            }
        }

        /// <summary>A temperature under the chart's 30 °C floor still gives its report (the scale's step was zero, and the drawing never ended).</summary>
        [Fact]
        public void ChartReportOfATemperatureUnderTheFloorIsWritten()
        {
            using (var app = SignIn.Start())
            {
                app.Run("tap CardImage\ntap DiaryImage\ntap Temperatura\ntap TapPlusIcon\ntype TempEntry 25\ntap ADICIONAR");
                Assert.Contains("Relatório gerado com sucesso, deseja vizualizar o relatório?", app.Tap("Gerar Relatório"));
            }
        }

        [Theory]
        [InlineData("tap Relatórios\ntap GERAR", "Nenhum Item foi selecionado")]
        [InlineData("tap Glicemia\ntap \"Gerar Relatório\"", "toast: Não há dados.")]
        public void NothingToReportIsRefused(string commands, string answer)
        {
            using (var app = SignIn.Start())
            {
                app.Run("tap CardImage\ntap DiaryImage");
                Assert.Contains(answer, app.Run(commands));
                Assert.Empty(App.Database.GetAttachmentFileAsync().Result);
            }
        }
    }
}
