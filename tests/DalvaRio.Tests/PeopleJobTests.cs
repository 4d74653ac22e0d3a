// People jobs: dependents listed, added with a photo, edited, removed; emergency contacts listed,
// added, edited, deleted, on the server and in the local table; then the checks of their forms.
using System.Linq;
using DalvaRio.StubServer;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DalvaRio.Tests
{
    /// <summary>
    /// Tests check both the app's screens and the relationships kept in the server's store, read
    /// through Related.
    /// </summary>
    public class PeopleJobTests
    {
        /// <summary>The related people the server keeps for the user, by relationship type, as the app reads them.</summary>
        static JObject[] Related(string type)
        {
            // The read holds Store.Gate, so it does not interleave with other code locking that
            // object. Each row is mapped through Mpi.View into the shape the app reads.
            lock (Store.Gate)
                return Store.List("relationships").Cast<JObject>().Where(r => (string)r["relationshipType"] == type).Select(Mpi.View).ToArray();
        }

        /// <summary>
        /// Returns null when no dependent has that name and throws when more than one has it.
        /// </summary>
        static JObject Dependent(string name) => Related("RESPONSIBLE").SingleOrDefault(r => (string)r["relatedPersonName"] == name);

        /// <summary>Fills the person form (PersonAddPage, EditDependentPage, PersonEmergencyAdd, EditPersonEmergency).</summary>
        static void Fill(AppHarness app, string sex, string name, string email = null, string phone = null)
        {
            // A null argument leaves its field untouched, which lets the form checks submit with
            // fields missing.
            if (sex != null)
                app.Pick("Sexo:", sex);
            if (name != null)
                app.Type("Nome:", name);
            if (email != null)
                app.Type("E-mail:", email);
            if (phone != null)
                app.Type("Telefone:", phone);
        }

        /// <summary>Home ▸ avatar ▸ Dependentes ▸ "+" ▸ the form with a photo ▸ Adicionar.</summary>
        static string AddDependent(AppHarness app, string name)
        {
            // Run takes several commands separated by newlines, and names with spaces are quoted.
            app.Run("tap TapSettings\ntap Dependentes\ntap TapPlusIcon");
            Fill(app, "Masculino", name, "pedro@example.com");
            app.Date("Data de Nascimento:", "2015-03-04");
            // The default profile image is tapped and "Tirar uma Foto" chosen, so the dependent is
            // saved with a picture.
            app.Run("tap DefaultImageProfile.png\ntap \"Tirar uma Foto\"");
            return app.Tap("Adicionar");
        }

        /// <summary>Home ▸ avatar ▸ Contatos de emergência ▸ "+" ▸ the form ▸ Adicionar.</summary>
        static string AddContact(AppHarness app, string name)
        {
            app.Run("tap TapSettings\ntap \"Contatos de emergência\"\ntap TapPlusIcon");
            // The phone is typed as bare digits and is listed formatted as "(11) 91234-5678".
            Fill(app, "Feminino", name, phone: "11912345678");
            return app.Tap("Adicionar");
        }

        [Fact]
        public void DependentsListIsEmptyAtFirst()
        {
            using (var app = SignIn.Start())
            {
                var screen = app.Run("tap TapSettings\ntap Dependentes");
                Assert.Contains("=== EditPersons", screen);
                Assert.Contains("Nenhum Dependente Encontrado", screen);
            }
        }

        [Fact]
        public void AddDependentWithPhoto()
        {
            using (var app = SignIn.Start())
            {
                var screen = AddDependent(app, "Pedro Souza");
                Assert.Contains("toast: Dependente criado com sucesso!", screen);
                Assert.Contains("- Pedro Souza", screen);
                // The related-person uuid leads to the party record, which must hold an image URI
                // and the e-mail that was typed.
                var party = Mpi.Party((string)Dependent("Pedro Souza")["uuidtRelatedPerson"]);
                Assert.NotNull(Mpi.ImageUri(party));
                Assert.Equal("pedro@example.com", Mpi.Email(party));
            }
        }

        [Fact]
        public void EditDependent()
        {
            using (var app = SignIn.Start())
            {
                AddDependent(app, "Pedro Souza");
                Assert.Contains("=== EditDependentPage", app.Tap("Pedro Souza"));
                app.Type("Nome:", "Pedro S. Souza");
                Assert.Contains("- Pedro S. Souza", app.Tap("Salvar"));
                Assert.NotNull(Dependent("Pedro S. Souza"));
            }
        }

        /// <summary>
        /// Cancelling the first dialog, or confirming it and then cancelling the second, keeps the
        /// dependent. Only Ok followed by "Deletar mesmo assim" removes it.
        /// </summary>
        [Theory]
        [InlineData("Cancelar", null, 1)]
        [InlineData("Ok", "Cancelar", 1)]
        [InlineData("Ok", "Deletar mesmo assim", 0)]
        public void RemoveDependentAfterBothConfirmations(string first, string second, int left)
        {
            using (var app = SignIn.Start())
            {
                AddDependent(app, "Pedro Souza");
                Assert.Contains("Você realmente deseja realmente excluir o dependente?", app.Tap("TrashIcon"));
                var screen = app.Tap(first);
                if (second != null)
                {
                    // The second dialog appears only after Ok and warns that attachments go too.
                    Assert.Contains("Qualquer anexo atrelado a esse dependente também será apagado", screen);
                    screen = app.Tap(second);
                }
                Assert.Equal(left, Related("RESPONSIBLE").Length);
                // The empty-list message shows exactly when no dependent is left on the server.
                Assert.Equal(left == 0, screen.Contains("Nenhum Dependente Encontrado"));
            }
        }

        /// <summary>
        /// Fails unless the server holds exactly one emergency contact, and returns that contact.
        /// </summary>
        static JObject Contact() => Assert.Single(Related("PERSONNOTIFYINEMERGENCY"));

        [Fact]
        public void ContactAddedIsListedOnTheServerAndLocally()
        {
            using (var app = SignIn.Start())
            {
                Assert.Contains("Nenhum Contato Encontrado", app.Run("tap TapSettings\ntap \"Contatos de emergência\""));
                // Two backs return home, so AddContact can start again from the avatar.
                app.Run("back\nback");

                var screen = AddContact(app, "Maria Lima");
                Assert.Contains("- Maria Lima", screen);
                Assert.Contains("(11) 91234-5678", screen);
                Assert.Equal("Maria Lima", (string)Contact()["relatedPersonName"]);
                // The contact is also kept in the local notify table, as its only row.
                Assert.Equal("Maria Lima", Assert.Single(App.Database.GetListOfPersonToNotifyTableAsync().Result).RelatedPersonName);
            }
        }

        [Fact]
        public void EditContact()
        {
            using (var app = SignIn.Start())
            {
                AddContact(app, "Maria Lima");
                Assert.Contains("=== EditPersonEmergency", app.Tap("Maria Lima"));
                app.Type("E-mail:", "maria@example.com");
                // Saving goes back to the PersonEmergency list. The new e-mail must then be on
                // both the server's party record and the local row.
                Assert.Contains("=== PersonEmergency", app.Tap("Salvar"));
                Assert.Equal("maria@example.com", Mpi.Email(Mpi.Party((string)Contact()["uuidtRelatedPerson"])));
                Assert.Equal("maria@example.com", App.Database.GetListOfPersonToNotifyTableAsync().Result.Single().Email);
            }
        }

        [Fact]
        public void DeleteContact()
        {
            using (var app = SignIn.Start())
            {
                AddContact(app, "Maria Lima");
                Assert.Contains("Você realmente deseja realmente excluir o contato?", app.Tap("TrashIcon"));
                // Ok removes the contact from the list, the server and the local table alike.
                Assert.Contains("Nenhum Contato Encontrado", app.Tap("Ok"));
                Assert.Empty(Related("PERSONNOTIFYINEMERGENCY"));
                Assert.Empty(App.Database.GetListOfPersonToNotifyTableAsync().Result);
            }
        }

        /// <summary>
        /// The fields are checked in order: sex, then name, then e-mail for dependents or phone for
        /// contacts. Each row fills the fields before the one expected to be reported.
        /// </summary>
        [Theory]
        [InlineData("dependent", null, null, "O campo sexo é obrigatório.")]
        [InlineData("dependent", "Masculino", null, "O campo nome é obrigatório.")]
        [InlineData("dependent", "Masculino", "Pedro", "O campo e-mail é obrigatório.")]
        [InlineData("contact", null, null, "O campo sexo é obrigatório.")]
        [InlineData("contact", "Feminino", null, "O campo nome é obrigatório.")]
        [InlineData("contact", "Feminino", "Maria", "O campo telefone é obrigatório.")]
        public void FormChecksAnswerAsWritten(string form, string sex, string name, string answer)
        {
            using (var app = SignIn.Start())
            {
                app.Run(form == "dependent" ? "tap TapSettings\ntap Dependentes\ntap TapPlusIcon" : "tap TapSettings\ntap \"Contatos de emergência\"\ntap TapPlusIcon");
                Fill(app, sex, name);
                Assert.Contains("toast: " + answer, app.Tap("Adicionar"));
                // A refused form sends nothing, so the server keeps no relationship of that type.
                Assert.Empty(Related(form == "dependent" ? "RESPONSIBLE" : "PERSONNOTIFYINEMERGENCY"));
            }
        }
    }
}
