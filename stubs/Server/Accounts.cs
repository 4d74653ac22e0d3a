// Stands in for the guardian API's accounts side (https://guardian.example/restapi/v1/): access
// tokens per passport client (with expiry and renewal; the session token travels in the
// "accessTokenKey" header or query value), user registration, login (password, or Google/Facebook
// by ssoId), password recovery, validation codes (made per request, "sent" by printing the SMS and
// e-mail on the console, then checked), the user's person record, profile image, terms-of-use
// acceptance and push-token (FCM) registration.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace DalvaRio.StubServer
{
    public static class Accounts
    {
        private const string Base = "/guardian.example/restapi/v1/";
        private const string TokenHeader = "accessTokenKey";

        /// <summary>Every SMS and e-mail the server "sent" (also printed on the console).</summary>
        public static readonly List<string> Outbox = new List<string>();

        public static void Map()
        {
            Router.Map("POST", Base + "token/generate", GenerateToken, true);
            Router.Map("POST", Base + "token/renew", RenewToken);
            Router.Map("POST", Base + "users/register", Register);
            Router.Map("POST", Base + "users/login", Login);
            Router.Map("POST", Base + "users/recoveryAccount", RecoverAccount);
            Router.Map("POST", Base + "validationCode/generate", GenerateCode);
            Router.Map("POST", Base + "validationCode/check", CheckCode);
            Router.Map("GET", Base + "users/people", People);
            Router.Map("POST", Base + "users/imageProfile", SaveProfileImage);
            Router.Map("GET", Base + "users/{uuid}/imageProfile", ProfileImage);
            Router.Map("GET", Base + "termsOfUse/search/findByUserUuid", TermsAccepted);
            Router.Map("POST", Base + "termsOfUse/accept/{uuid}", AcceptTerms);
            Router.Map("POST", Base + "pushTokens/register", RegisterPushToken);
            Router.Map("POST", Base + "pushTokens/change", RegisterPushToken);
        }

        // ---- tokens ----

        public static string TokenKeyOf(Call call)
        {
            var key = call.Headers[TokenHeader].ToString();
            if (string.IsNullOrWhiteSpace(key))
                key = call.Query("accessTokenKey");
            if (string.IsNullOrWhiteSpace(key))
                key = call.FormValue("accessTokenKey");
            return string.IsNullOrWhiteSpace(key) ? null : key.Trim('\u200B', ' ');
        }

        public static JObject FindToken(string key) => Store.Table("tokens")[key] as JObject;

        public static bool Expired(JObject token) => DateTimeOffset.Parse((string)token["expiration"], CultureInfo.InvariantCulture) <= DateTimeOffset.Now;

        /// <summary>The user the request's token was logged in with, or null.</summary>
        public static JObject UserOf(Call call) => call.Token?["user"] is JValue uuid ? Store.Table("users")[(string)uuid] as JObject : null;

        private static string Stamp(DateTimeOffset time) => time.ToString("yyyy-MM-dd'T'HH:mm:ss.fffzzz", CultureInfo.InvariantCulture);

        private static JObject TokenReply(JObject token, string action) => new JObject
        {
            ["accessTokenKey"] = token["key"],
            ["expiration"] = token["expiration"],
            ["code"] = "200",
            ["codeResultHttp"] = "201",
            ["action"] = action,
            ["description"] = "token " + action.ToLowerInvariant()
        };

        /// <summary>A new token for a known passport client (data/clients.json), living as long as the client says.</summary>
        private static Reply GenerateToken(Call call)
        {
            var clientKey = call.Query("clientKey");
            var client = Store.SeedList("clients").FirstOrDefault(c => (string)c["clientKey"] == clientKey);
            if (client == null)
                return Reply.Error(401, "Cliente não autorizado: " + clientKey);
            var token = new JObject
            {
                ["key"] = Store.NewId(),
                ["clientKey"] = clientKey,
                ["issued"] = Stamp(DateTimeOffset.Now),
                ["expiration"] = Stamp(DateTimeOffset.Now.AddSeconds((int)client["lifetimeSeconds"])),
                ["user"] = null
            };
            Store.Table("tokens")[(string)token["key"]] = token;
            return Reply.Json(201, TokenReply(token, "GENERATE"));
        }

        /// <summary>Extends a live token by expiresIn seconds (at most a week).</summary>
        private static Reply RenewToken(Call call)
        {
            if (call.Token == null)
                return Reply.Error(401, "accessTokenKey missing");
            var seconds = int.TryParse(call.Query("expiresIn"), out var s) && s > 0 ? Math.Min(s, 7 * 86400) : 3600;
            call.Token["expiration"] = Stamp(DateTimeOffset.Now.AddSeconds(seconds));
            return Reply.Json(200, TokenReply(call.Token, "RENEW"));
        }

        // ---- users ----

        private static IEnumerable<JObject> Users() => Store.Table("users").Properties().Select(p => (JObject)p.Value);

        private static JObject UserByName(string username) =>
            string.IsNullOrWhiteSpace(username) ? null
            : Users().FirstOrDefault(u => string.Equals((string)u["username"], username.Trim(), StringComparison.OrdinalIgnoreCase)
                                          || string.Equals((string)u["email"], username.Trim(), StringComparison.OrdinalIgnoreCase));

        /// <summary>{"context": user} → a new account, its person record and {"uuidUser","uuidPerson","domainUsedIdAlternative"}.</summary>
        private static Reply Register(Call call)
        {
            var info = call.Json()?["context"] as JObject;
            if (info == null)
                return Reply.Error(400, "Dados do usuário ausentes.");
            var username = ((string)info["username"] ?? (string)info["email"])?.Trim();
            var sso = (string)info["ssoSource"];
            var social = sso == "google" || sso == "facebook";
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty((string)info["name"]))
                return Reply.Error(400, "Nome e usuário são obrigatórios.");
            if (!social && string.IsNullOrEmpty((string)info["password"]))
                return Reply.Error(400, "A senha é obrigatória.");
            if (UserByName(username) != null || (!string.IsNullOrEmpty((string)info["email"]) && UserByName((string)info["email"]) != null))
                return Reply.Error(409, "Já existe uma conta com este e-mail ou usuário.");
            if (social && Users().Any(u => (string)u["ssoSource"] == sso && (string)u["ssoId"] == (string)info["ssoId"]))
                return Reply.Error(409, "Já existe uma conta ligada a esta rede social.");

            var user = new JObject
            {
                ["uuid"] = Store.NewId(),
                ["uuidPerson"] = Store.NewId(),
                ["id"] = Store.Next("user"),
                ["username"] = username,
                ["password"] = info["password"],
                ["name"] = info["name"],
                ["email"] = ((string)info["email"])?.Trim(),
                ["birthDay"] = Mpi.NormalDate((string)info["birthDay"]),
                ["gender"] = info["gender"],
                ["country"] = info["country"] ?? "BR",
                ["countryCodeArea"] = info["countryCodeArea"] ?? "+55",
                ["local"] = info["local"],
                ["number"] = info["number"],
                ["ssoSource"] = sso ?? "guardian",
                ["ssoId"] = info["ssoId"],
                ["userAgent"] = info["userAgent"],
                ["domainUsed"] = string.IsNullOrEmpty((string)info["domainUsed"]) ? Mpi.DefaultDomain : (string)info["domainUsed"],
                // An account made with Google or Facebook has its e-mail proven by them: active at once (its sign-up skips the phone code).
                ["activationDate"] = social ? Stamp(DateTimeOffset.Now) : (JToken)null,
                ["registered"] = Stamp(DateTimeOffset.Now)
            };
            Store.Table("users")[(string)user["uuid"]] = user;

            var person = Mpi.NewParty((string)user["domainUsed"], (string)user["uuidPerson"]);
            person["user"] = user["uuid"];
            var data = (JObject)person["data"];
            data[Mpi.NameKey] = user["name"];
            if (user["birthDay"].Type == JTokenType.String)
                data[Mpi.BirthKey] = user["birthDay"];
            var gender = (string)info["gender"];
            data[Mpi.SexKey] = gender == "Male" || gender == "M" ? "at0310" : gender == "Female" || gender == "F" ? "at0311" : "at0313";
            if (!string.IsNullOrEmpty((string)user["email"]))
                person["contacts"]["at0024"] = user["email"];
            if (!string.IsNullOrEmpty((string)user["number"]))
                person["contacts"]["at0022"] = ((string)user["countryCodeArea"]).TrimStart('+') + user["local"] + user["number"];

            return Reply.Json(201, new JObject
            {
                ["uuidUser"] = user["uuid"],
                ["uuidPerson"] = user["uuidPerson"],
                ["domainUsedIdAlternative"] = user["domainUsed"]
            });
        }

        public static string ProfileImageUrl(Call call, JObject user) =>
            user["image"]?.Type == JTokenType.String ? call.BaseUrl + Base + "users/" + user["uuid"] + "/imageProfile" : null;

        /// <summary>The user as the login answer's userInfo (LoginUser).</summary>
        private static JObject LoginUser(Call call, JObject user)
        {
            var person = Mpi.Party((string)user["uuidPerson"]);
            var name = Mpi.Data(person, Mpi.NameKey) ?? (string)user["name"];
            return new JObject
            {
                ["username"] = user["username"],
                ["name"] = name,
                ["nameReduced"] = name?.Split(' ').FirstOrDefault(),
                ["uuid"] = user["uuid"],
                ["uuidPerson"] = user["uuidPerson"],
                ["id"] = ((int)user["id"]).ToString(),
                ["domainUsed"] = user["domainUsed"],
                ["roleUsed"] = "patient",
                ["registrantId"] = user["uuid"],
                ["activationDate"] = user["activationDate"],
                ["ssoId"] = user["ssoId"],
                ["ssoSource"] = user["ssoSource"],
                ["gender"] = Mpi.Gender(person),
                ["image"] = user["image"],
                ["fileName"] = user["image"],
                ["imageProfile"] = ProfileImageUrl(call, user),
                ["imgProfileUrl"] = ProfileImageUrl(call, user)
            };
        }

        /// <summary>
        /// Password login (username or e-mail), or social login by ssoSource + ssoId. On success the
        /// request's token belongs to the user from then on. Wrong credentials: 200 with user null.
        /// </summary>
        private static Reply Login(Call call)
        {
            if (call.Token == null)
                return Reply.Error(401, "accessTokenKey missing");
            var login = call.Json();
            if (login == null)
                return Reply.Error(400, "Dados de login ausentes.");
            var sso = (string)login["ssoSource"];
            JObject user;
            string failure;
            if (!string.IsNullOrEmpty(sso) && sso != "guardian")
            {
                user = Users().FirstOrDefault(u => (string)u["ssoSource"] == sso && (string)u["ssoId"] == (string)login["ssoId"] && !string.IsNullOrEmpty((string)login["ssoId"]));
                failure = "Conta não encontrada para este login social.";
            }
            else
            {
                user = UserByName((string)login["username"]);
                if (user != null && (string)user["password"] != ((string)login["password"])?.Trim() && (string)user["password"] != (string)login["password"])
                    user = null;
                failure = "Usuário ou senha incorretos";
            }
            if (user == null)
                return Reply.Json(200, new JObject { ["user"] = null, ["messages"] = "message:" + failure, ["errorDescription"] = failure });

            call.Token["user"] = user["uuid"];
            user["lastAccess"] = Stamp(DateTimeOffset.Now);
            return Reply.Json(200, new JObject
            {
                ["user"] = new JObject { ["uuid"] = user["uuid"], ["username"] = user["username"] },
                ["userInfo"] = LoginUser(call, user),
                ["messages"] = null,
                ["errorDescription"] = null
            });
        }

        /// <summary>Gives the account of that e-mail a new password, "sent" by e-mail.</summary>
        private static Reply RecoverAccount(Call call)
        {
            var email = ((string)call.Json()?["email"])?.Trim();
            var user = Users().FirstOrDefault(u => string.Equals((string)u["email"], email, StringComparison.OrdinalIgnoreCase) && (string)u["ssoSource"] == "guardian");
            if (user == null)
                return Reply.Json(200, new JObject { ["user"] = null, ["errorDescription"] = "E-mail não cadastrado." });
            var password = new Random().Next(10000000, 99999999).ToString();
            user["password"] = password;
            Send("E-mail to " + email + ": DalvaRio - sua nova senha é " + password);
            return Reply.Json(200, new JObject { ["user"] = null, ["messages"] = "message:Senha enviada", ["errorDescription"] = null });
        }

        // ---- validation codes ----

        public static void Send(string message)
        {
            Outbox.Add(message);
            Console.WriteLine(message);
        }

        private static JObject CodeOwner(JObject body)
        {
            if (body == null)
                return null;
            var user = Store.Table("users")[(string)body?["ownerUuid"] ?? ""] as JObject ?? UserByName((string)body?["username"]);
            return user != null && (string.IsNullOrEmpty((string)body["username"]) || string.Equals((string)user["username"], (string)body["username"], StringComparison.OrdinalIgnoreCase)) ? user : null;
        }

        /// <summary>A new 6-digit code for the user, valid 30 minutes, sent by SMS to the phone and by e-mail.</summary>
        private static Reply GenerateCode(Call call)
        {
            var user = CodeOwner(call.Json());
            if (user == null)
                return Reply.Error(404, "Usuário não encontrado.");
            var code = new Random().Next(0, 1000000).ToString("D6");
            Store.Table("validationCodes")[(string)user["uuid"]] = new JObject { ["code"] = code, ["expiration"] = Stamp(DateTimeOffset.Now.AddMinutes(30)) };

            var person = Mpi.Party((string)user["uuidPerson"]);
            var phone = Mpi.Phone(person) ?? ((string)user["countryCodeArea"])?.TrimStart('+') + user["local"] + user["number"];
            if (!string.IsNullOrEmpty(phone))
                Send("SMS to +" + phone.TrimStart('+') + ": DalvaRio código de ativação " + code);
            var email = Mpi.Email(person) ?? (string)user["email"];
            if (!string.IsNullOrEmpty(email))
                Send("E-mail to " + email + ": DalvaRio código de ativação " + code);
            return Reply.Json(201, new JObject { ["ownerUuid"] = user["uuid"], ["action"] = "GENERATE", ["description"] = "code sent" });
        }

        /// <summary>2xx only for the last code sent to the user, within its time; the account is then activated.</summary>
        private static Reply CheckCode(Call call)
        {
            var body = call.Json();
            var user = CodeOwner(body);
            if (user == null)
                return Reply.Error(404, "Usuário não encontrado.");
            var sent = Store.Table("validationCodes")[(string)user["uuid"]] as JObject;
            if (sent == null || (string)sent["code"] != ((string)body["codeValidation"])?.Trim()
                || DateTimeOffset.Parse((string)sent["expiration"], CultureInfo.InvariantCulture) < DateTimeOffset.Now)
                return Reply.Error(422, "Código inválido.");
            sent.Parent.Remove();
            if (user["activationDate"].Type == JTokenType.Null)
                user["activationDate"] = Stamp(DateTimeOffset.Now);
            return Reply.Json(200, new JObject { ["ownerUuid"] = user["uuid"], ["action"] = "CHECK", ["description"] = "code valid" });
        }

        // ---- the user's person, image, terms, push tokens ----

        /// <summary>The session user's person (People): account data with what the demographic record holds now.</summary>
        private static Reply People(Call call)
        {
            var user = UserOf(call);
            if (user == null)
                return Reply.Error(401, "accessTokenKey has no session");
            var person = Mpi.Party((string)user["uuidPerson"]);
            var phone = Mpi.Phone(person) ?? ((string)user["countryCodeArea"])?.TrimStart('+') + user["local"] + user["number"];
            var gender = Mpi.Gender(person) ?? ((string)user["gender"] == "Male" ? "M" : (string)user["gender"] == "Female" ? "F" : "U");
            return Reply.Json(200, new JObject
            {
                ["id"] = user["id"],
                ["uuid"] = user["uuid"],
                ["uuidPerson"] = user["uuidPerson"],
                ["username"] = user["username"],
                ["name"] = Mpi.Data(person, Mpi.NameKey) ?? (string)user["name"],
                ["nameSocial"] = Mpi.Data(person, Mpi.SocialNameKey),
                ["email"] = Mpi.Email(person) ?? (string)user["email"],
                ["birthDay"] = Mpi.BirthDate(person) ?? (string)user["birthDay"],
                ["gender"] = gender,
                ["race"] = Mpi.Data(person, Mpi.EthnicityKey),
                ["cpf"] = (string)person?["ids"]?["CPF"],
                ["country"] = user["country"],
                ["countryCodeArea"] = user["countryCodeArea"],
                ["local"] = user["local"],
                ["number"] = user["number"],
                ["celularPessoal"] = phone,
                ["domainUsed"] = user["domainUsed"],
                ["imageProfile"] = ProfileImageUrl(call, user),
                ["imgProfileUrl"] = ProfileImageUrl(call, user),
                ["nameReduced"] = ((string)user["name"])?.Split(' ').FirstOrDefault(),
                ["ssoId"] = user["ssoId"],
                ["ssoSource"] = user["ssoSource"]
            });
        }

        private static Reply SaveProfileImage(Call call)
        {
            var user = UserOf(call);
            if (user == null)
                return Reply.Error(401, "accessTokenKey has no session");
            var file = call.Form?.Files.GetFile("multimediaFile");
            if (file == null)
                return Reply.Error(400, "multimediaFile missing");
            using (var buffer = new MemoryStream())
            {
                file.CopyTo(buffer);
                user["image"] = External.SaveFile(buffer.ToArray(), file.FileName, (string)user["uuid"], null)["name"];
            }
            return Reply.Json(201, new JObject { ["uuid"] = user["uuid"], ["imageProfile"] = ProfileImageUrl(call, user) });
        }

        private static Reply ProfileImage(Call call)
        {
            var user = Store.Table("users")[call["uuid"]] as JObject;
            var bytes = External.FileBytes((string)user?["image"]);
            return bytes == null ? Reply.Error(404, "Sem imagem de perfil.") : Reply.File(External.ContentType((string)user["image"]), bytes);
        }

        private static Reply TermsAccepted(Call call)
        {
            var uuid = call.Query("uuid");
            var items = new JArray(Store.List("termsOfUse").Where(t => (string)t["userUuid"] == uuid));
            return Reply.Json(200, Mpi.Pagination(items, items.Count, 20));
        }

        private static Reply AcceptTerms(Call call)
        {
            var user = Store.Table("users")[call["uuid"]] as JObject;
            if (user == null)
                return Reply.Error(404, "Usuário não encontrado.");
            var acceptance = new JObject
            {
                ["uuid"] = Store.NewId(),
                ["userUuid"] = user["uuid"],
                ["termsVersion"] = "1",
                ["dateAccept"] = Stamp(DateTimeOffset.Now)
            };
            Store.List("termsOfUse").Add(acceptance);
            return Reply.Json(201, acceptance);
        }

        /// <summary>One push token per device of the session user (register and change both set it).</summary>
        private static Reply RegisterPushToken(Call call)
        {
            var user = UserOf(call);
            if (user == null)
                return Reply.Error(401, "accessTokenKey has no session");
            var body = call.Json();
            var device = (string)body?["deviceId"];
            if (string.IsNullOrEmpty(device))
                return Reply.Error(400, "deviceId missing");
            var tokens = Store.Table("pushTokens");
            if (!(tokens[device] is JObject push))
                tokens[device] = push = new JObject { ["pushTokenUuid"] = Store.NewId(), ["pushTokenDeviceId"] = device };
            push["pushTokenClientUuid"] = user["uuid"];
            push["pushTokenFcmToken"] = body["fcmToken"];
            push["pushTokenNotificationAllowed"] = (string)body["notificationAllowed"] ?? "1";
            return Reply.Json(201, push);
        }
    }
}
