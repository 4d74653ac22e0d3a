// Home jobs: the health summary on MainPage and where its tiles lead, the blood type, the points
// balance, the user card and the health summary sheet.
using System.Linq;
using DalvaRio.Service.Infra;
using Xunit;
using static DalvaRio.Tests.Records;

namespace DalvaRio.Tests
{
    public class HomeJobTests
    {
        [Fact]
        public void HomeShowsTheSummaryOfTheLocalRecordsAndItsTilesLeadToThem()
        {
            using (var app = SignIn.Start())
            {
                // A fresh user's home shows the weight tile in its "Adicionar" state, and that
                // tile opens AddWeightPage.
                Assert.Contains("<Peso: Adicionar>", app.Screen);
                Assert.Contains("=== AddWeightPage", app.Tap("Peso: Adicionar"));
                app.Type("WeightEntry", "70");
                app.Tap("ADICIONAR");
                Assert.Contains("=== AddAllergyPage", app.Tap("Alergia: Adicionar"));
                app.Type("Adicionar nova alergia.", "Pólen");
                app.Tap("ADICIONAR");

                // Until waits for the weight label to read 70kg. The allergy count of 1 and zero
                // steps are then checked on that same screen.
                var home = app.Until("<Peso: 70kg>");
                Assert.Contains("<Alergias>", home);
                Assert.Contains("<1>", home);
                Assert.Contains("<Passos: 0>", home);
                // Once filled, the weight tile opens ChartGenericPage instead of the add page.
                Assert.Contains("=== ChartGenericPage", app.Tap("Peso: 70kg"));
                app.Back();
                Assert.Contains("=== AllergyPage", app.Tap("Alergias"));
            }
        }

        [Fact]
        public void BloodTypeIsChosenFromTheSheetAndConfirmed()
        {
            using (var app = SignIn.Start())
            {
                // The tile opens a sheet of blood types. Choosing AB- asks for confirmation, and
                // Sim saves it.
                Assert.Contains("Escolha o tipo sanguíneo!", app.Tap("Tipo: Adicionar"));
                Assert.Contains("Deseja Confirmar?", app.Tap("AB-"));
                app.Tap("Sim");

                var blood = Db(d => d.GetListOfBloodTypeByUserUuidAsync(User)).Single();
                Assert.Equal("AB-", blood.Blood);
                // The choice is stored locally and is not synced yet.
                Assert.False(blood.SyncStatus);
                // Going to the diary and back home shows the tile as "Tipo: AB-", which then opens
                // AccountPage.
                app.Tap("DiaryImage");
                app.Tap("HomeImage");
                Assert.Contains("=== AccountPage", app.Tap("Tipo: AB-"));
            }
        }

        [Fact]
        public void PointsBalanceIsTheSumOfTheScores()
        {
            using (var app = SignIn.Start())
            {
                app.Tap("Peso: Adicionar");
                app.Type("WeightEntry", "70");
                app.Tap("ADICIONAR");

                // The balance is the sum of TotalScore over the signed-in person's local scoring
                // rows, and after one weight it must exceed 3.
                var total = Db(d => d.GetAnaliticalScoringAsyncByPersonUuid(DalvaRioApplication.People.UuidPerson.ToString())).Sum(s => s.TotalScore);
                Assert.True(total > 3);
                // Waits for the home balance label with that exact sum: "<5>" if the rows add up
                // to 5.
                app.Until("<" + total + ">");
                Assert.Contains("Acumule pontos diariamente para trocar em bonificações futuras", app.Tap(total.ToString()));
            }
        }

        [Fact]
        public void UserCardShowsTheUser()
        {
            using (var app = SignIn.Start())
            {
                var card = app.Tap("CardImage");
                Assert.Contains("=== CardPage", card);
                Assert.Contains("Cartão do Usuário", card);
                Assert.Contains(SignIn.Name, card);
            }
        }

        [Fact]
        public void HealthSummarySheetShowsTheLocalRecords()
        {
            using (var app = SignIn.Start())
            {
                app.Tap("Alergia: Adicionar");
                app.Type("Adicionar nova alergia.", "Pólen");
                app.Tap("ADICIONAR");
                app.Tap("Altura: Adicionar");
                app.Type("HeightEntry", "168");
                app.Tap("ADICIONAR");

                app.Tap("Resumo de saúde");
                // Waits for the sheet to show the height, then checks the name, the allergy and
                // the empty medicine prompt, which opens AddMedicinePage.
                var sheet = app.Until("168cm");
                Assert.Contains("=== HealthSummary", sheet);
                Assert.Contains(SignIn.Name, sheet);
                Assert.Contains("Pólen", sheet);
                Assert.Contains("<Clique para inserir um novo medicamento>", sheet);
                Assert.Contains("=== AddMedicinePage", app.Tap("Clique para inserir um novo medicamento"));
            }
        }
    }
}
