// Shared test helper: a signed-in user on the home page (MainPage).
//
//   using (var app = SignIn.Start())          // server + app started, account made, logged in: MainPage on screen
//   { ... SignIn.Email / SignIn.Password ... }
//
//   SignIn.CreateAccount(email, password)     // an activated account with the terms accepted, made on the server
//                                             // through the calls the app's registration makes; returns its user id
//                                             // (terms: false / activated: false / ssoSource: "google" for the others)
//   app.LogIn(email, password)                // LoginPage: types E-mail and Senha, taps Entrar; returns the screen
//
// The account is made on the server the way Criar Conta ... PhoneValidationPage makes it (token, Register, terms,
// code generated, code from StubServer.Outbox checked); the user then logs in on LoginPage as a user does,
// which creates the patient and EHR. The daily greeting alert on home is answered.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using DalvaRio.Service;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.APIRequest;
using Xunit;

namespace DalvaRio.Tests
{
    public static class SignIn
    {
        public const string Email = "ana@example.com";
        public const string Password = "abc12345";
        public const string Name = "Ana Souza";

        /// <summary>Starts the app with empty data and signs in a new account (Email, Password); MainPage is on screen.</summary>
        public static AppHarness Start()
        {
            var app = AppHarness.Start();
            try
            {
                CreateAccount(Email, Password);
                var screen = app.LogIn(Email, Password);
                if (screen.Contains("--- alert") && screen.Contains("(Ok)"))
                    screen = app.Tap("Ok");
                Assert.Contains("=== MainPage", screen);
                return app;
            }
            catch
            {
                app.Dispose();
                throw;
            }
        }

        /// <summary>Types the e-mail and password on LoginPage and taps Entrar.</summary>
        public static string LogIn(this AppHarness app, string email, string password)
        {
            app.Type("E-mail", email);
            app.Type("Senha", password);
            return app.Tap("Entrar");
        }

        /// <summary>An account (phone (11) 98765-4321, female) made as the app's registration makes it: with the terms
        /// accepted and the phone code checked unless told otherwise; ssoSource "google"/"facebook" makes it for the
        /// stand-in's Google/Facebook account (AndroidHost.Account). Returns its user id.</summary>
        public static string CreateAccount(string email, string password, bool terms = true, bool activated = true, string ssoSource = "guardian") =>
            Task.Run(async () =>
            {
                var social = ssoSource != "guardian";
                var token = (await APIHelper.GetAccessToken("my-mobile-passport-register")).Response;
                var registered = await UserServices.Register(new UserInfo
                {
                    Name = Name, Email = email, Username = email, Password = password, BirthDay = "1990-03-07", Gender = "Female",
                    Country = "BR", CountryCodeArea = "+55", Local = "11", Number = "987654321", SsoSource = ssoSource,
                    SsoId = social ? Android.Host.AndroidHost.Account.Id : "", DomainUsed = "", ImgProfileUrl = "",
                }, token);
                Assert.Null(registered.Error);
                var userId = registered.Response.UserId;
                if (terms)
                {
                    token = (await APIHelper.GetAccessToken("my-mobile-passport-implicit")).Response;
                    Assert.Equal(201, (int)(await UserServices.AcceptTermsOfUse(userId, token.AccessTokenKey)).StatusCode);
                }
                if (activated && !social)
                {
                    token = (await APIHelper.GetAccessToken("my-mobile-passport-validationcodegenerate")).Response;
                    Assert.True(await APIHelper.GenerateCodeValidation(new GenerateCodeRequest { UserName = email, OwnerUuid = userId, OwnerType = "UserEntity" }, token));
                    token = (await APIHelper.GetAccessToken("my-mobile-passport-validationcodecheck")).Response;
                    Assert.True(await APIHelper.ValidateCode(new ValidateCodeRequest { UserName = email, CodeValidation = LastCode(), OwnerUuid = userId, OwnerType = "UserEntity" }, token));
                }
                return userId;
            }).GetAwaiter().GetResult();

        /// <summary>The validation code of the last message the server "sent".</summary>
        public static string LastCode() =>
            Regex.Match(StubServer.StubServer.Outbox.Last(), @"(\d{6})\s*$").Groups[1].Value;
    }
}
