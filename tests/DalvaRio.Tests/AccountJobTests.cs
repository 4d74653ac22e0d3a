// Account jobs: log in, social log-in, resume, forgot password, register, terms, phone validation,
// log out; then the rules they rest on (the token check, the registration checks).
using System;
using System.Linq;
using Android.Host;
using DalvaRio.Helpers;
using DalvaRio.Infra;
using DalvaRio.Service.Infra;
using DalvaRio.StubServer;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace DalvaRio.Tests
{
    /// <summary>
    /// Drives the app through AppHarness as a user would, by tapping, typing, picking and toggling,
    /// and checks two things: the screen text each step returns, and the state left behind. That
    /// state is the saved preferences (read on the UI thread), the stub server's tables in Store,
    /// the local App.Database and the stub server's Outbox of sent mail and SMS. Each test owns one
    /// harness inside a using block, so disposing it ends that run before the next test starts. The
    /// sign-up tests must call ToPersonalData before FillPersonalData, since the fields they type
    /// into exist only on PersonalDataRegisterPage. Pref and ServerUser are the two read-back
    /// helpers most assertions go through.
    /// </summary>
    public class AccountJobTests
    {
        // ---- the jobs ----

        [Fact]
        public void LogInWithEmailAndPasswordReachesHome()
        {
            // SignIn.Start is expected to return an app already logged in with SignIn's account;
            // the asserts check the screen, the saved credentials and the server records for that
            // account.
            using (var app = SignIn.Start())
            {
                Assert.Contains(SignIn.Name, app.Screen);
                Assert.Equal(SignIn.Email, Pref("UserLogin"));
                Assert.Equal(SignIn.Password, Pref("UserPassword"));
                // The saved UserUuid must equal the uuid the server's users table holds for the
                // same e-mail.
                Assert.Equal((string)ServerUser(SignIn.Email)["uuid"], Pref("UserUuid"));
                // The app's current EHR id must be among the ehrs table's entries; Properties()
                // walks the table's keyed entries, and each entry's value is the record.
                Assert.Contains(Store.Table("ehrs").Properties(), e => (string)e.Value["ehrId"] == DalvaRioApplication.EHRInfo.Id);
            }
        }

        [Theory]
        [InlineData("TapGoogleLogin", "google")]
        [InlineData("TapFacebookLogin", "facebook")]
        public void SocialLogInOfAKnownAccountReachesHome(string button, string source)
        {
            using (var app = AppHarness.Start())
            {
                // The account is created before tapping, with no password and the given ssoSource,
                // using AndroidHost.Account's e-mail, so the social button finds an existing
                // account; that account's Id is what SsoId must hold afterwards.
                SignIn.CreateAccount(AndroidHost.Account.Email, null, ssoSource: source);
                // button is an element name such as TapGoogleLogin; Tap accepts names as well as
                // visible labels, as the other tests show.
                var screen = app.Tap(button);
                Assert.Contains("=== MainPage", screen);
                Assert.Equal(AndroidHost.Account.Id, Pref("SsoId"));
                Assert.Equal(source, Pref("SsoSource"));
            }
        }

        [Fact]
        public void ResumeGoesStraightHomeAndTakesANewToken()
        {
            using (var app = SignIn.Start())
            {
                // The key is copied out before the restart because AccessTokenToLogin is replaced;
                // a different key afterwards shows the resume took a fresh token.
                var firstToken = DalvaRioApplication.AccessTokenToLogin.AccessTokenKey;
                app.Restart();
                Assert.Contains("=== MainPage", app.Screen);
                Assert.NotEqual(firstToken, DalvaRioApplication.AccessTokenToLogin.AccessTokenKey);
                // The new key must exist in the server's tokens table and belong to the same user
                // uuid.
                Assert.Equal((string)ServerUser(SignIn.Email)["uuid"], (string)Store.Table("tokens")[DalvaRioApplication.AccessTokenToLogin.AccessTokenKey]["user"]);
            }
        }

        [Fact]
        public void ForgotPasswordSendsANewPasswordByEmail()
        {
            using (var app = AppHarness.Start())
            {
                SignIn.CreateAccount(SignIn.Email, SignIn.Password);
                // Starts from the login page the harness opens on, with the account already on the
                // server.
                app.Tap("Esqueci minha senha");
                app.Type("E-mail", SignIn.Email);
                var screen = app.Tap("ENVIAR");
                Assert.Contains("=== LoginPage", screen);
                Assert.Contains("toast: As instruções para recuperação de senha foram encaminhadas para o e-mail informado.", screen);
                // Outbox.Last() is the newest message, so this check and the next line need the
                // reset mail to be the last thing sent after ENVIAR.
                Assert.StartsWith("E-mail to " + SignIn.Email, StubServer.StubServer.Outbox.Last());
                // The new password is the mail's last space-separated word. Logging in with it on
                // the next line proves the server changed the password.
                var newPassword = StubServer.StubServer.Outbox.Last().Split(' ').Last();
                Assert.Contains("=== MainPage", app.LogIn(SignIn.Email, newPassword));
            }
        }

        [Fact]
        public void RegisterCreatesTheAccountAndItsRecords()
        {
            using (var app = AppHarness.Start())
            {
                // ToPersonalData leaves the app on PersonalDataRegisterPage, where
                // FillPersonalData's fields are.
                ToPersonalData(app);
                // The same value goes in as password and confirmation so the match check passes.
                // The number is 9 digits after a 2-digit DDD.
                FillPersonalData(app, SignIn.Email, SignIn.Password, SignIn.Password, SignIn.Name, "11", "987654321");
                // Pick selects a picker option by the picker's label.
                app.Pick("Raça/Cor:", "Parda");
                app.Pick("Tipo Sanguínio:", "O+");
                app.Tap("TapGoForward");
                // The sex page needs a choice before forward works, as
                // SexWeightHeightAndDiseaseChecks shows.
                app.Tap("TapFemaleImage");
                app.Tap("Desejo usar nome social");
                app.Type("Nome social", "Aninha");
                app.Tap("TapGoForward");
                app.Type("Altura (cm):", "165");
                app.Type("WeightEntry", "60");
                app.Tap("TapGoForward");
                // The toggle is set before the disease is typed. SexWeightHeightAndDiseaseChecks
                // makes the same toggle before pressing the diseases plus button.
                app.Toggle("Não");
                app.Type("Digite os antecedentes", "Asma");
                // The terms page comes straight after the diseases page.
                Assert.Contains("=== TermsOfUse", app.Tap("TapGoForward"));
                // Tapping the unselectedbox.png image ticks the terms box. Without it CONFIRMAR
                // only shows a toast, as TermsAcceptedAtLogInLeadHome shows.
                app.Tap("unselectedbox.png");
                // Sign-up by e-mail ends on phone validation. Ok closes the pop-up that says the
                // code was sent.
                Assert.Contains("=== PhoneValidationPage", app.Tap("CONFIRMAR"));
                app.Tap("Ok");
                // SignIn.LastCode() supplies the most recent code sent, so the code typed is the
                // live one.
                app.Type("Digite o código enviado", SignIn.LastCode());
                Assert.Contains("=== MainPage", app.Tap("Validar"));

                var user = ServerUser(SignIn.Email);
                var uuid = (string)user["uuid"];
                Assert.Equal(uuid, Pref("UserUuid"));
                // The flag is saved as the string "true", not a bool.
                Assert.Equal("true", Pref("RegisterIsComplete"));
                // A string-typed activationDate marks the account as activated by the code.
                Assert.Equal(JTokenType.String, user["activationDate"].Type);
                // The local database is checked as well, so both the device copy and the server
                // copy are verified.
                var db = App.Database;
                // the disease row is moved to the health history by the home page's first load
                Assert.Equal("Asma", Assert.Single(db.GetListOfHealthHistoryAsync(uuid).Result).DiseaseDescription);
                // Assert.Single fails if the registration saved no row or more than one.
                Assert.Equal("O+", Assert.Single(db.GetListOfBloodTypeByUserUuidAsync(uuid).Result).Blood);
                Assert.Equal("165", Assert.Single(db.GetListOfHeightTableByUserUuidAsync(uuid).Result).Value);
                Assert.Equal(60f, Assert.Single(db.GetListOfWeightInfoAsyncByUserUuid(uuid).Result).Value);
                // Ethnicity and social name are looked up across all users, filtered by uuid.
                Assert.Contains(db.GetListOfEthnicityTableAsync().Result, e => e.UserUuid == uuid && e.Value == "Parda");
                Assert.Contains(db.GetListOfSocialTableAsync().Result, s => s.UserUuid == uuid && s.SocialName == "Aninha");
                var person = (string)user["uuidPerson"];
                // The EHR is found through the person the user record links to, matching
                // uuidPerson against the EHR's subjectId. Single throws if none or several match.
                var ehr = Store.Table("ehrs").Properties().Select(p => (JObject)p.Value).Single(e => (string)e["subjectId"] == person);
                // Folders are matched to the EHR by ehrId. Each folder's name ends with a code
                // checked below.
                var folders = Store.Table("folders").Properties().Select(p => p.Value).Where(f => (string)f["ehrId"] == (string)ehr["ehrId"]).ToList();
                // blood type, height and weight (the disease waits in the health history for the sync)
                Assert.All(new[] { "TXA-0922", "TXA-0803" },
                    code => Assert.NotEmpty(folders.Single(f => ((string)f["name"]).EndsWith(code))["compositions"]));
            }
        }

        [Fact]
        public void SocialSignUpOfANewAccountCompletesItsRegistration()
        {
            using (var app = AppHarness.Start())
            {
                // A Facebook account unknown to the server goes into registration instead of home.
                var screen = app.Tap("TapFacebookLogin");
                Assert.Contains("=== PersonalDataRegisterPage", screen);
                // A social sign-up shows no password field, since no password is asked for.
                Assert.DoesNotContain("entryPass", screen);
                app.Type("EntryDDD", "21");
                app.Type("EntryCellPhone", "912345678");
                app.Tap("TapGoForward");
                app.Tap("TapMaleImage");
                app.Tap("TapGoForward");
                app.Type("Altura (cm):", "180");
                app.Type("WeightEntry", "80");
                app.Tap("TapGoForward");
                // The second forward leaves the diseases page untouched; with no toggle set, no
                // disease is required.
                app.Tap("TapGoForward");
                app.Tap("unselectedbox.png");
                // A social sign-up goes from the terms straight home, with no phone validation
                // page.
                Assert.Contains("=== MainPage", app.Tap("CONFIRMAR"));
                var user = ServerUser(AndroidHost.Account.Email);
                Assert.Equal("facebook", (string)user["ssoSource"]);
                Assert.Equal(AndroidHost.Account.Id, Pref("SsoId"));
                Assert.Equal("facebook", Pref("SsoSource"));
                Assert.Equal((string)user["uuid"], Pref("UserUuid"));
            }
        }

        [Fact]
        public void TermsAcceptedAtLogInLeadHome()
        {
            using (var app = AppHarness.Start())
            {
                // terms: false makes the account log in to the terms page instead of home.
                var uuid = SignIn.CreateAccount(SignIn.Email, SignIn.Password, terms: false);
                Assert.Contains("=== TermsOfUse", app.LogIn(SignIn.Email, SignIn.Password));
                // CONFIRMAR without ticking the box keeps the user on the page with this toast.
                Assert.Contains("toast: É necessário aceitar os termos para prosseguir.", app.Tap("CONFIRMAR"));
                app.Tap("unselectedbox.png");
                Assert.Contains("=== MainPage", app.Tap("CONFIRMAR"));
                // termsOfUse is read as a list, not a keyed table. The accepted entry is found by
                // its text containing the uuid CreateAccount returned.
                Assert.Contains(Store.List("termsOfUse"), t => t.ToString().Contains(uuid));
            }
        }

        [Fact]
        public void TermsAcceptedWithoutAMobileNumberTellTheError()
        {
            using (var app = AppHarness.Start())
            {
                SignIn.CreateAccount(SignIn.Email, SignIn.Password, terms: false, activated: false);
                var user = ServerUser(SignIn.Email);
                // The chained assignment sets all three phone fields to null. The test relies on
                // this record being the one the server reads.
                user["countryCodeArea"] = user["local"] = user["number"] = null;
                ((JObject)Mpi.Party((string)user["uuidPerson"])["contacts"]).Remove("at0022");
                // One entry is also removed from the person's contacts in Mpi, so no mobile number
                // remains anywhere.
                Assert.Contains("=== TermsOfUse", app.LogIn(SignIn.Email, SignIn.Password));
                app.Tap("unselectedbox.png");
                // Accepting the terms then fails with the generic error toast instead of leading
                // on.
                Assert.Contains("toast: Ocorreu algum erro, por favor tente novamente", app.Tap("CONFIRMAR"));
            }
        }

        [Fact]
        public void PhoneValidationActivatesTheAccount()
        {
            using (var app = AppHarness.Start())
            {
                SignIn.CreateAccount(SignIn.Email, SignIn.Password, activated: false);
                // Logging in to an account not yet activated shows the code-sent alert.
                Assert.Contains("Foi enviado um código via e-mail e sms.", app.LogIn(SignIn.Email, SignIn.Password));
                Assert.Contains("=== PhoneValidationPage", app.Tap("Ok"));
                // Validar with no code typed asks for the code.
                Assert.Contains("Informe o código de ativação.", app.Tap("Validar"));
                app.Tap("Ok");
                app.Type("Digite o código enviado", "000000");
                // A wrong code gives "Código inválido." and leaves the page open for another try.
                Assert.Contains("Código inválido.", app.Tap("Validar"));
                app.Tap("Ok");
                app.Type("Digite o código enviado", SignIn.LastCode());
                Assert.Contains("=== MainPage", app.Tap("Validar"));
                Assert.Equal(JTokenType.String, ServerUser(SignIn.Email)["activationDate"].Type);
            }
        }

        [Fact]
        public void ResentCodeReplacesTheFirst()
        {
            using (var app = AppHarness.Start())
            {
                SignIn.CreateAccount(SignIn.Email, SignIn.Password, activated: false);
                app.LogIn(SignIn.Email, SignIn.Password);
                app.Tap("Ok");
                // The Outbox count is taken before the resend, so a larger count afterwards proves
                // new messages went out.
                var sent = StubServer.StubServer.Outbox.Count;
                Assert.Contains("Foi enviado um código via e-mail e sms.", app.Tap("Reenviar Código"));
                Assert.True(StubServer.StubServer.Outbox.Count > sent);
                app.Tap("Ok");
                // LastCode() now returns the resent code, and it must validate.
                app.Type("Digite o código enviado", SignIn.LastCode());
                Assert.Contains("=== MainPage", app.Tap("Validar"));
            }
        }

        /// <summary>Reached by logging in to an account not yet activated, or right after signing up (nobody logged in).</summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void PhoneCorrectedInThePopUpGetsTheCode(bool signUp)
        {
            using (var app = AppHarness.Start())
            {
                // Both branches end on the code-sent pop-up, so the steps after the if are shared.
                if (signUp)
                {
                    ToPersonalData(app);
                    FillPersonalData(app, SignIn.Email, SignIn.Password, SignIn.Password, SignIn.Name, "11", "987654321");
                    // Run takes one command per line. A label with spaces is quoted, as in type
                    // "Altura (cm):" 165.
                    app.Run("tap TapGoForward\ntap TapFemaleImage\ntap TapGoForward\ntype \"Altura (cm):\" 165\ntype WeightEntry 60\n" +
                        "tap TapGoForward\ntap TapGoForward\ntap unselectedbox.png\ntap CONFIRMAR");
                }
                else
                {
                    SignIn.CreateAccount(SignIn.Email, SignIn.Password, activated: false);
                    app.LogIn(SignIn.Email, SignIn.Password);
                }
                app.Tap("Ok");
                // The edit pop-up opens with SALVAR disabled until a number is entered.
                Assert.Contains("(SALVAR) [disabled]", app.Tap("Editar"));
                app.Type("ddd", "21");
                // Ten digits are typed, but the display and the SMS both show nine: (21)
                // 91234-5678 and +5521912345678. The saved number is expected to keep only the
                // first nine digits.
                app.Type("number", "9123456789");
                Assert.Contains("Sucesso ao vincular numero", app.Tap("SALVAR"));
                Assert.Contains("<(21) 91234-5678>", app.Tap("Ok"));
                // The SMS goes to +55 followed by the DDD and number, so the corrected number is
                // the one used.
                Assert.Contains(StubServer.StubServer.Outbox, m => m.StartsWith("SMS to +5521912345678"));
                app.Tap("Ok");
                app.Type("Digite o código enviado", SignIn.LastCode());
                Assert.Contains("=== MainPage", app.Tap("Validar"));
            }
        }

        [Fact]
        public void LogOutFromSettingsClearsTheSession()
        {
            using (var app = SignIn.Start())
            {
                app.Tap("TapSettings");
                // Sair in settings logs out and returns to the login page.
                Assert.Contains("=== LoginPage", app.Tap("Sair"));
                Assert.Null(DalvaRioApplication.AccessTokenToLogin);
                // All four saved keys must be gone, so nothing is left for a resume.
                Assert.All(new[] { "UserLogin", "UserPassword", "UserUuid", "AccessToken" }, key => Assert.Null(Pref(key)));
                // With nothing saved, a restart stays on the login page instead of going home.
                app.Restart();
                Assert.Contains("=== LoginPage", app.Screen);
            }
        }

        [Fact]
        public void BackOnHomeAsksThenClosesAndSignsOut()
        {
            using (var app = SignIn.Start())
            {
                // Back on the home page asks first instead of closing.
                Assert.Contains("--- alert \"Deseja fechar o MySaúde?\"", app.Back());
                app.Tap("Ok");
                // After Ok no activity is left, meaning the app closed, and the saved login is
                // cleared.
                Assert.Empty(AndroidHost.Activities);
                Assert.Null(Pref("UserLogin"));
                Assert.Null(Pref("UserPassword"));
            }
        }

        // ---- the rules ----

        /// <summary>LoginHelper.CheckAccessToken: a live token is renewed (same key, later expiry); an expired one is
        /// re-taken by logging in again with the saved e-mail and password (new key); one without expiry is renewed.</summary>
        [Theory]
        [InlineData("live", true)]
        [InlineData("expired", false)]
        [InlineData("no expiry", true)]
        public void TokenIsRenewedWhileLiveAndReTakenWhenExpired(string state, bool sameKey)
        {
            using (var app = SignIn.Start())
            {
                // Only the expiry is changed; the key is kept for the comparison below.
                var token = DalvaRioApplication.AccessTokenToLogin;
                var key = token.AccessTokenKey;
                // The (DateTime?) cast lets the conditional produce null for the "no expiry" case.
                token.Expiration = state == "live" ? DateTime.Now.AddMinutes(5) : state == "expired" ? DateTime.Now.AddMinutes(-1) : (DateTime?)null;
                // Post queues the check on the UI thread without waiting. WaitIdle then blocks
                // until its async work has settled.
                UiThread.Post(() => LoginHelper.CheckAccessToken(null));
                app.WaitIdle();
                // sameKey is true for "live" and "no expiry" and false for "expired".
                Assert.Equal(sameKey, key == DalvaRioApplication.AccessTokenToLogin.AccessTokenKey);
                // In every case the expiry ends up more than 30 minutes ahead, above the 5 minutes
                // the live case started with.
                Assert.True(DalvaRioApplication.AccessTokenToLogin.Expiration > DateTime.Now.AddMinutes(30));
                Assert.Contains("=== MainPage", app.Screen);
            }
        }

        /// <summary>A Google session whose Google token has expired is renewed at the next start with its refresh token.</summary>
        [Fact]
        public void GoogleResumeAfterItsGoogleTokenExpiredRefreshesIt()
        {
            using (var app = AppHarness.Start())
            {
                SignIn.CreateAccount(AndroidHost.Account.Email, null, ssoSource: "google");
                Assert.Contains("=== MainPage", app.Tap("TapGoogleLogin"));
                // A Google log-in must save a refresh token, or the renewal below has nothing to
                // use.
                Assert.False(string.IsNullOrEmpty(Pref("RefreshToken")));
                // Send runs on the UI thread and waits. ExpireIn is saved as an hour ago, written
                // with DateTime's default ToString format.
                UiThread.Send(() => DependencyService.Get<IUserPreferences>().PutString("ExpireIn", DateTime.Now.AddHours(-1).ToString()));
                app.Restart();
                Assert.Contains("=== MainPage", app.Screen);
                Assert.Equal("google", Pref("SsoSource"));
                Assert.NotNull(DalvaRioApplication.AccessTokenToLogin);
            }
        }

        [Fact]
        public void TokenCheckWithoutSavedLoginGoesBackToLoginPage()
        {
            using (var app = SignIn.Start())
            {
                // Clearing only the password is enough to leave the token check without a saved
                // login.
                UiThread.Send(() => DependencyService.Get<IUserPreferences>().PutString("UserPassword", null));
                UiThread.Post(() => LoginHelper.CheckAccessToken(null));
                app.WaitIdle();
                Assert.Contains("=== LoginPage", app.Screen);
                // The failed check clears the token and the saved login, not only the screen.
                Assert.Null(DalvaRioApplication.AccessTokenToLogin);
                Assert.Null(Pref("UserLogin"));
            }
        }

        [Fact]
        public void LogInChecksItsFields()
        {
            using (var app = AppHarness.Start())
            {
                SignIn.CreateAccount(SignIn.Email, SignIn.Password);
                // Each case is e-mail, password and expected message. "ana" fails the e-mail
                // format; "wrong1234" fails at the server.
                var cases = new[]
                {
                    ("", "", "Campos E-mail e Senha Obrigatórios"),
                    ("", SignIn.Password, "Campo E-mail Obrigatório"),
                    (SignIn.Email, "", "Campo Senha Obrigatório"),
                    ("ana", SignIn.Password, "É necessário informar um e-mail válido para continuar."),
                    (SignIn.Email, "wrong1234", "Usuário ou senha incorretos"),
                };
                foreach (var (email, password, message) in cases)
                {
                    var screen = app.LogIn(email, password);
                    Assert.Contains("=== LoginPage", screen);
                    Assert.Contains(message, screen);
                    // Ok closes the alert so the next case starts on a clear login page.
                    app.Tap("Ok");
                }
            }
        }

        [Fact]
        public void ForgotPasswordChecksTheEmail()
        {
            using (var app = AppHarness.Start())
            {
                app.Tap("Esqueci minha senha");
                app.Type("E-mail", "ana");
                // A malformed e-mail is stopped before any lookup; a well-formed unknown one is
                // then refused as not registered.
                Assert.Contains("É necessário informar um e-mail válido para continuar.", app.Tap("ENVIAR"));
                app.Tap("Ok");
                app.Type("E-mail", "nobody@example.com");
                Assert.Contains("E-mail não cadastrado.", app.Tap("ENVIAR"));
            }
        }

        /// <summary>PersonalDataRegisterPage's checks, in the order the page makes them: the form is filled a field at a
        /// time, and each check stops on the page with its toast.</summary>
        [Fact]
        public void PersonalDataChecksPasswordNameAndPhone()
        {
            using (var app = AppHarness.Start())
            {
                ToPersonalData(app);
                // Each step is field, value and expected toast. A null field taps forward without
                // typing; a null message types without tapping. Examples: "abc1234" has 7
                // characters and fails the 8-character rule; "abcdefgh" has no digit and
                // "12345678" no letter; "Ana", a single word, gets the same toast as an empty
                // name.
                var steps = new[]
                {
                    (null, null, "É necessário preencher o e-mail para prosseguir."),
                    ("Email:", "a@b.com", "É necessário preencher uma senha para prosseguir."),
                    ("entryPass", "abc1234", "É necessário preencher a confirmação de senha para prosseguir."),
                    ("entryConfirm", "abc1234", "O campo senha deve conter pelo menos 8 digitos."),
                    ("entryPass", "abc12345", null),
                    ("entryConfirm", "abc12346", "Os campos senha e confirmar senha devem ser iguais."),
                    ("entryPass", "abcdefgh", null),
                    ("entryConfirm", "abcdefgh", "A Senha deve conter pelo menos uma letra e número."),
                    ("entryPass", "12345678", null),
                    ("entryConfirm", "12345678", "A Senha deve conter pelo menos uma letra e número."),
                    ("entryPass", "abc12345", null),
                    ("entryConfirm", "abc12345", "É necessário preencher o Nome Completo para prosseguir."),
                    ("Nome Completo:", "Ana", "É necessário preencher o Nome Completo para prosseguir."),
                    ("Nome Completo:", "Ana Souza2", "O campo Nome Completo possui algum caractere ou palavra não permitida."),
                    ("Nome Completo:", "Ana Teste", "O campo Nome Completo possui algum caractere ou palavra não permitida."),
                    ("Nome Completo:", "Ana Souza", "É necessário preencher o DDD e Celular para prosseguir."),
                    ("EntryDDD", "11", "É necessário preencher o DDD e Celular para prosseguir."),
                };
                foreach (var (field, value, message) in steps)
                {
                    // Fields keep their values between steps, so each step changes only one field.
                    if (field != null)
                        app.Type(field, value);
                    // Steps with no message set a field up for the next step's check.
                    if (message == null)
                        continue;
                    var screen = app.Tap("TapGoForward");
                    Assert.Contains("=== PersonalDataRegisterPage", screen);
                    Assert.Contains("toast: " + message, screen);
                }
                // Once every check passes, the phone number completes the form and forward reaches
                // the sex page.
                app.Type("EntryCellPhone", "987654321");
                Assert.Contains("=== SexSelectRegisterPage", app.Tap("TapGoForward"));
            }
        }

        /// <summary>Sex, weight and height, and the diseases "+" each stop their page until filled.</summary>
        [Fact]
        public void SexWeightHeightAndDiseaseChecks()
        {
            using (var app = AppHarness.Start())
            {
                ToPersonalData(app);
                FillPersonalData(app, SignIn.Email, SignIn.Password, SignIn.Password, SignIn.Name, "11", "987654321");
                // The first forward leaves the personal data page; the second, with no sex chosen,
                // gets the toast.
                app.Tap("TapGoForward");
                Assert.Contains("toast: É necessário selecionar o sexo biológico.", app.Tap("TapGoForward"));
                app.Tap("TapFemaleImage");
                app.Tap("TapGoForward");
                Assert.Contains("toast: Os campos peso e altura devem ser preenchidos.", app.Tap("TapGoForward"));
                app.Type("Altura (cm):", "165");
                // Height alone is not enough; both fields must be filled.
                Assert.Contains("toast: Os campos peso e altura devem ser preenchidos.", app.Tap("TapGoForward"));
                app.Type("WeightEntry", "60");
                app.Tap("TapGoForward");
                app.Toggle("Não");
                // The plus button refuses to add a disease while the current one is empty.
                Assert.Contains("toast: Por favor, preencher o campo antes de adicionar outro.", app.Tap("ButtonPlusPessed"));
            }
        }

        // ---- shared steps ----

        static void ToPersonalData(AppHarness app)
        {
            // Skipping the profile image on the first page brings a confirmation, and Continuar
            // accepts it.
            app.Tap("Criar Conta");
            Assert.Contains("Deseja continuar sem selecionar uma imagem de perfil?", app.Tap("Arrows_Right"));
            Assert.Contains("=== PersonalDataRegisterPage", app.Tap("Continuar"));
        }

        static void FillPersonalData(AppHarness app, string email, string password, string confirm, string name, string ddd, string phone)
        {
            app.Type("Email:", email);
            app.Type("entryPass", password);
            app.Type("entryConfirm", confirm);
            app.Type("Nome Completo:", name);
            app.Type("EntryDDD", ddd);
            app.Type("EntryCellPhone", phone);
        }

        /// <summary>
        /// Reads through UiThread.Send so the preferences are read on the UI thread and the value
        /// comes back to the test. The tests expect null for a cleared key.
        /// </summary>
        static string Pref(string key) => UiThread.Send(() => DependencyService.Get<IUserPreferences>().GetString(key));

        /// <summary>
        /// Single throws unless exactly one user has that e-mail, so a duplicate sign-up fails the
        /// test here.
        /// </summary>
        static JObject ServerUser(string email) =>
            Store.Table("users").Properties().Select(p => (JObject)p.Value).Single(u => (string)u["email"] == email);
    }
}
