// Medicines, allergies, antecedents and heights: the medicine with the ANVISA lookup and its
// leaflet, the allergy, the antecedent and the height added; then the rule their lists rest on: a row already synced
// is only flagged deleted (and leaves the server at the next sync), a row not synced yet is deleted at once.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Host;
using Xunit;
using static DalvaRio.Tests.Records;

namespace DalvaRio.Tests
{
    /// <summary>
    /// Every test signs in afresh and reaches its list through OpenList. Db, User and OnServer come
    /// from Records through the static using.
    /// </summary>
    public class HealthRecordJobTests
    {
        /// <summary>Home ▸ Diary ▸ "Diário" hub ▸ the list page of the tile.</summary>
        static string OpenList(AppHarness app, string tile)
        {
            app.Tap("DiaryImage");
            app.Tap("Diário");
            return app.Tap(tile);
        }

        /// <summary>From a list page: "+", the text typed, ADICIONAR; back on the list.</summary>
        static string Add(AppHarness app, string field, string text)
        {
            app.Tap("TapPlusIcon");
            app.Type(field, text);
            return app.Tap("ADICIONAR");
        }

        /// <summary>From the medicine form: the lookup's first product picked with its manufacturer and presentation.</summary>
        static void PickDipirona(AppHarness app)
        {
            // "DIP" is three letters, the fewest the lookup answers to, so its products are listed
            // and DIPIRONA SODICA can be tapped by name.
            app.Type("Nome do medicamento", "DIP");
            app.Tap("DIPIRONA SODICA");
            app.Pick("Fabricante", "EMS S/A");
            app.Pick("Apresentação", "500 MG COM CT BL AL PLAS TRANS X 10");
        }

        [Fact]
        public void MedicineIsAddedWithTheAnvisaLookupFromThreeLetters()
        {
            using (var app = SignIn.Start())
            {
                OpenList(app, "Medicamentos");
                app.Tap("TapPlusIcon");
                // With two letters no product lines are listed; the lookup starts at the third
                // letter.
                Assert.DoesNotContain("- DIPIRONA", app.Type("Nome do medicamento", "DI"));
                var found = app.Type("Nome do medicamento", "DIP");
                Assert.Contains("- DIPIRONA SODICA", found);
                Assert.Contains("- DIPIRONA MONOIDRATADA", found);
                PickDipirona(app);

                var list = app.Tap("ADICIONAR");
                Assert.Contains("toast: Medicamento cadastrado com Sucesso.", list);
                Assert.Contains("- DIPIRONA SODICA", list);
                // The new local row carries the ANVISA process and register of the picked
                // presentation. SyncStatus is false because it has not been synced yet.
                var medicine = Db(d => d.GetListOfMedicineInfoAsync(false, User)).Single();
                Assert.Equal("DIPIRONA SODICA", medicine.Name);
                Assert.Equal("25351012345201511", medicine.AnvisaProcess);
                Assert.Equal("1012345670011", medicine.AnvisaRegister);
                Assert.False(medicine.SyncStatus);
            }
        }

        [Fact]
        public void LeafletOfThePickedPresentationIsOpened()
        {
            using (var app = SignIn.Start())
            {
                OpenList(app, "Medicamentos");
                app.Tap("TapPlusIcon");
                // Before any product is picked, Bula shows the no-leaflet message, which is
                // dismissed with OK.
                Assert.Contains("Bula indisponível para esse medicamento", app.Tap("Bula"));
                app.Tap("OK");
                PickDipirona(app);

                var opened = new List<string>();
                // Only lines printed with kind "open" are collected. The handler is removed in
                // finally, so it never stays attached after this test, even if the tap throws.
                Action<string, string> printed = (kind, line) => { if (kind == "open") opened.Add(line); };
                AndroidHost.Printed += printed;
                try
                {
                    app.Tap("Bula");
                }
                finally
                {
                    AndroidHost.Printed -= printed;
                }
                // Single fails if Bula opened nothing or more than one address. The leaflet
                // address goes through the app's server URL.
                Assert.StartsWith("open " + app.ServerUrl + "/consultas.anvisa.gov.br/api/consulta/medicamentos/arquivo/bula/parecer/880001/", opened.Single());
            }
        }

        [Fact]
        public void AllergyIsAdded()
        {
            using (var app = SignIn.Start())
            {
                OpenList(app, "Alergias");
                // An empty allergy is refused with a dialog; after Ok the form stays open for the
                // text to be typed.
                Assert.Contains("O campo Alergia deve ser preenchido.", Add(app, "Adicionar nova alergia.", ""));
                app.Tap("Ok");
                app.Type("Adicionar nova alergia.", "Pólen");

                var list = app.Tap("ADICIONAR");
                Assert.Contains("toast: Alergia cadastrado com Sucesso.", list);
                Assert.Contains("- PÓLEN", list);
                // The text is kept as typed while the list shows it in capitals: "Pólen" is listed
                // as "- PÓLEN".
                Assert.Equal("Pólen", Db(d => d.GetListOfAllergyAsync(false, User)).Single().AllergyDescription);
            }
        }

        [Fact]
        public void AntecedentIsAdded()
        {
            using (var app = SignIn.Start())
            {
                OpenList(app, "Antecedentes de Saúde");
                Assert.Contains("O campo Antecedente deve ser preenchido.", Add(app, "Adicionar Antecedente de Saúde", ""));
                app.Tap("Ok");
                app.Type("Adicionar Antecedente de Saúde", "Asma");

                var list = app.Tap("ADICIONAR");
                Assert.Contains("toast: Antecedente cadastrado com Sucesso.", list);
                Assert.Contains("- ASMA", list);
                Assert.Equal("Asma", Db(d => d.GetListOfHealthHistoryAsync(false, User)).Single().DiseaseDescription);
            }
        }

        [Fact]
        public void HeightIsRecordedWithItsPoints()
        {
            using (var app = SignIn.Start())
            {
                OpenList(app, "Altura");
                // Height is typed in centimetres and listed with its unit, "172" as "- 172cm".
                var list = Add(app, "HeightEntry", "172");
                Assert.Contains("toast: Altura adicionada com Sucesso.", list);
                Assert.Contains("- 172cm", list);
                Assert.Equal("172", Db(d => d.GetListOfHeightTableByUserUuidAsync(false, User)).Single().Value);
                // Recording a height adds exactly one score whose ScoreOf is "Height", worth 3.
                Assert.Equal(3, Db(d => d.GetListOfScoresAsync()).Single(s => s.ScoreOf == "Height").ScoreValue);
            }
        }

        /// <summary>
        /// Each row gives the tile, the field label, the text to be synced, the text left unsynced,
        /// the archetype the server stores it under, and whether the trash asks first. Only
        /// medicines ask.
        /// </summary>
        [Theory]
        [InlineData("Medicamentos", "Nome do medicamento", "Paracetamol", "Dipirona", "medication_list", true)]
        [InlineData("Alergias", "Adicionar nova alergia.", "Pólen", "Poeira", "adverse_reaction_list", false)]
        [InlineData("Antecedentes de Saúde", "Adicionar Antecedente de Saúde", "Asma", "Rinite", "OBSERVATION.story", false)]
        [InlineData("Altura", "HeightEntry", "170", "171", "OBSERVATION.height", false)]
        public void ListDeletesSyncedRowsByFlagAndUnsyncedOnesAtOnce(string tile, string field, string synced, string unsynced, string archetype, bool confirms)
        {
            using (var app = SignIn.Start())
            {
                OpenList(app, tile);
                // The first row is added and synced from Hoje's sync icon, so exactly one record
                // of the archetype reaches the server.
                Add(app, field, synced);
                app.Back();
                app.Tap("Hoje");
                app.Tap("sincIcon");
                Assert.Single(OnServer(archetype));
                app.Tap("Diário");
                app.Tap(tile);
                // A second row is added without a sync, so the list now holds one synced row and
                // one unsynced row.
                Add(app, field, unsynced);

                // Two trash taps remove both rows from the list. Ok is tapped only where a
                // confirmation is asked, which is for medicines.
                for (int i = 0; i < 2; i++)
                {
                    var asked = app.Tap("TrashIcon");
                    if (confirms)
                    {
                        Assert.Contains("Você realmente deseja excluir o medicamento?", asked);
                        app.Tap("Ok");
                    }
                }
                Assert.DoesNotContain("TrashIcon", app.Screen);
                // Locally only the synced row is left, flagged deleted; the unsynced row was
                // removed outright.
                var left = Rows(tile).Single();
                Assert.True(left.Synced && left.Deleted);

                // The next sync removes the record from the server and then the flagged row from
                // the local table.
                app.Back();
                app.Tap("Hoje");
                app.Tap("sincIcon");
                Assert.Empty(OnServer(archetype));
                Assert.Empty(Rows(tile));
            }
        }

        /// <summary>All the user's rows of a list (deleted or not): synced, flagged deleted.</summary>
        static (bool Synced, bool Deleted)[] Rows(string tile)
        {
            // Reads the table behind the tile; any tile not matched falls to heights. The medicine
            // read takes no user argument, unlike the other three.
            switch (tile)
            {
                case "Medicamentos":
                    return Db(d => d.GetListOfMedicineInfoAsync()).Select(r => (r.SyncStatus, r.IsDeleted)).ToArray();
                case "Alergias":
                    return Db(d => d.GetListOfAllergyAsync(User)).Select(r => (r.SyncStatus, r.IsDeleted)).ToArray();
                case "Antecedentes de Saúde":
                    return Db(d => d.GetListOfHealthHistoryAsync(User)).Select(r => (r.SyncStatus, r.IsDeleted)).ToArray();
                default:
                    return Db(d => d.GetListOfHeightTableByUserUuidAsync(User)).Select(r => (r.SyncStatus, r.IsDeleted)).ToArray();
            }
        }
    }
}
