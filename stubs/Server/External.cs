// Stands in for the file store behind the guardian upload (token/execapp: stores the bytes and
// serves them back by a URL on this server), the ANVISA medicines registry
// (https://consultas.anvisa.gov.br/api/consulta/...: product search, product detail, leaflet;
// medicines from data/medicines.json), Google's OAuth token endpoint
// (https://www.googleapis.com/oauth2/v4/token: code exchange and refresh) and the profile-image
// host (https://profiles.example/...: the placeholder picture).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DalvaRio.StubServer
{
    public static class External
    {
        private const string FilesPath = "/guardian.example/restapi/v1/files/";
        private const string Anvisa = "/consultas.anvisa.gov.br/api/consulta/";

        public static void Map()
        {
            Router.Map("POST", "/guardian.example/restapi/v1/token/execapp", Upload);
            Router.Map("GET", FilesPath + "{name}", Download);
            Router.Map("GET", Anvisa + "medicamento/produtos", SearchMedicines, true);
            Router.Map("GET", Anvisa + "medicamento/produtos/{processo}", Medicine, true);
            Router.Map("GET", Anvisa + "medicamentos/arquivo/bula/parecer/{codigo}", Leaflet, true);
            Router.Map("POST", "/www.googleapis.com/oauth2/v4/token", GoogleToken, true);
            Router.Map("GET", "/profiles.example/{*path}", Placeholder, true);
        }

        // ---- files ----

        /// <summary>Keeps bytes as a new file and returns its record; the URL is built per request (see Url).</summary>
        public static JObject SaveFile(byte[] bytes, string fileName, string owner, JObject context)
        {
            var extension = Path.GetExtension(fileName ?? "");
            if (string.IsNullOrEmpty(extension))
                extension = ".jpg";
            var name = Store.NewId() + extension.ToLowerInvariant();
            File.WriteAllBytes(Path.Combine(Store.FilesFolder, name), bytes);
            var record = new JObject
            {
                ["name"] = name,
                ["fileName"] = fileName,
                ["owner"] = owner,
                ["size"] = bytes.Length,
                ["context"] = context,
                ["dateRegister"] = Clinical.Iso(DateTimeOffset.Now)
            };
            Store.Table("files")[name] = record;
            return record;
        }

        public static string Url(Call call, string name) => call.BaseUrl + FilesPath + name;

        /// <summary>A file URL of this server saved under an earlier port, moved to the current one.</summary>
        public static string Rebase(Call call, string url)
        {
            var at = url?.IndexOf(FilesPath, StringComparison.Ordinal) ?? -1;
            return at > 0 && Regex.IsMatch(url.Substring(0, at), @"^https?://(127\.0\.0\.1|localhost)(:\d+)?$") ? call.BaseUrl + url.Substring(at) : url;
        }

        public static byte[] FileBytes(string name)
        {
            var path = Path.Combine(Store.FilesFolder, Path.GetFileName(name ?? ""));
            return name != null && File.Exists(path) ? File.ReadAllBytes(path) : null;
        }

        /// <summary>
        /// Multipart upload: multimediaFile, accessTokenKey, appliance, context (JSON). Answers 201
        /// with the result as an escaped JSON string, {"urlCwGED": url, "code": name}.
        /// </summary>
        private static Reply Upload(Call call)
        {
            var file = call.Form?.Files.GetFile("multimediaFile");
            if (file == null)
                return Reply.Error(400, "multimediaFile missing");
            var user = Accounts.UserOf(call);
            if (user == null)
                return Reply.Error(401, "accessTokenKey has no session");
            byte[] bytes;
            using (var buffer = new MemoryStream())
            {
                file.CopyTo(buffer);
                bytes = buffer.ToArray();
            }
            var record = SaveFile(bytes, file.FileName, (string)user["uuid"], Mpi.ParseObject(call.FormValue("context")));
            var result = new JObject { ["urlCwGED"] = Url(call, (string)record["name"]), ["code"] = record["name"] };
            return Reply.Json(201, JsonConvert.SerializeObject(result.ToString(Formatting.None)));
        }

        /// <summary>A stored file (type=thumb gives the same bytes).</summary>
        private static Reply Download(Call call)
        {
            var bytes = FileBytes(call["name"]);
            return bytes == null ? Reply.Error(404, "file not found: " + call["name"]) : Reply.File(ContentType(call["name"]), bytes);
        }

        public static string ContentType(string name)
        {
            switch (Path.GetExtension(name ?? "").ToLowerInvariant())
            {
                case ".png": return "image/png";
                case ".jpg":
                case ".jpeg": return "image/jpeg";
                case ".pdf": return "application/pdf";
                case ".doc": return "application/msword";
                case ".docx": return "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
                default: return "application/octet-stream";
            }
        }

        // ---- ANVISA ----

        private static bool Guest(Call call) =>
            string.Equals(call.Headers["Authorization"].ToString(), "guest", StringComparison.OrdinalIgnoreCase)
            || string.Equals(call.Query("Authorization"), "guest", StringComparison.OrdinalIgnoreCase);

        public static string Fold(string text)
        {
            var decomposed = (text ?? "").Normalize(NormalizationForm.FormD);
            return new string(decomposed.Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark).ToArray()).ToUpperInvariant();
        }

        /// <summary>
        /// filter[nomeProduto] is a name pattern where % stands for any text (the app sends "name%");
        /// filter[situacaoRegistro] the registration state; count/page (1-based) page the result.
        /// </summary>
        private static Reply SearchMedicines(Call call)
        {
            if (!Guest(call))
                return Reply.Error(401, "Authorization required");
            var pattern = "^" + Regex.Escape(Fold(call.Query("filter[nomeProduto]"))).Replace("%", ".*") + (call.Query("filter[nomeProduto]")?.Contains('%') == true ? "" : ".*");
            var state = call.Query("filter[situacaoRegistro]");
            var found = Store.SeedList("medicines").Cast<JObject>()
                .Where(m => Regex.IsMatch(Fold((string)m["nomeComercial"]), pattern))
                .Where(m => string.IsNullOrEmpty(state) || (string)m["situacaoRegistro"] == state)
                .ToList();
            int count = int.TryParse(call.Query("count"), out var c) && c > 0 ? c : 10;
            int page = int.TryParse(call.Query("page"), out var p) && p > 0 ? p : 1;
            var content = new JArray(found.Skip((page - 1) * count).Take(count).Select(m => new JObject
            {
                ["produto"] = new JObject { ["nome"] = m["nomeComercial"], ["numeroRegistro"] = m["numeroRegistro"], ["codigo"] = m["codigo"] },
                ["processo"] = new JObject { ["numero"] = m["processo"] },
                ["empresa"] = m["empresa"],
                ["situacaoRegistro"] = m["situacaoRegistro"]
            }));
            return Reply.Json(200, new JObject
            {
                ["content"] = content,
                ["totalElements"] = found.Count,
                ["totalPages"] = (found.Count + count - 1) / count,
                ["number"] = page,
                ["size"] = count
            });
        }

        private static JObject FindMedicine(string processo) =>
            Store.SeedList("medicines").Cast<JObject>().FirstOrDefault(m => (string)m["processo"] == processo);

        private static Reply Medicine(Call call)
        {
            if (!Guest(call))
                return Reply.Error(401, "Authorization required");
            var medicine = FindMedicine(call["processo"]);
            if (medicine == null)
                return Reply.Error(404, "produto não encontrado");
            var detail = (JObject)medicine.DeepClone();
            detail["processo"] = new JObject { ["numero"] = medicine["processo"] };
            return Reply.Json(200, detail);
        }

        /// <summary>The patient leaflet as a one-page PDF naming the product and its presentations.</summary>
        private static Reply Leaflet(Call call)
        {
            if (!Guest(call))
                return Reply.Error(401, "Authorization required");
            var medicine = Store.SeedList("medicines").Cast<JObject>().FirstOrDefault(m => (string)m["codigoBulaPaciente"] == call["codigo"]);
            if (medicine == null)
                return Reply.Error(404, "bula não encontrada");
            var lines = new[] { "Bula do paciente: " + Fold((string)medicine["nomeComercial"]), "Registro " + medicine["numeroRegistro"] }
                .Concat(medicine["apresentacoes"].Select(a => Fold((string)a["apresentacao"])));
            return Reply.File("application/pdf", Pdf(lines.ToArray()));
        }

        private static byte[] Pdf(string[] lines)
        {
            var text = new StringBuilder("BT /F1 11 Tf 50 780 Td 14 TL");
            foreach (var line in lines)
                text.Append(" (" + line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") Tj T*");
            text.Append(" ET");
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                "<< /Length " + text.Length + " >>\nstream\n" + text + "\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new int[objects.Length];
            for (int i = 0; i < objects.Length; i++)
            {
                offsets[i] = pdf.Length;
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            var xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (var offset in offsets)
                pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }

        // ---- Google ----

        /// <summary>
        /// authorization_code: a code is good once and gives an access token (1 hour) and a refresh
        /// token; refresh_token: a refresh token given here gives a new access token.
        /// </summary>
        private static Reply GoogleToken(Call call)
        {
            var grant = call.FormValue("grant_type");
            var refreshTokens = Store.Table("googleRefreshTokens");
            string refresh;
            if (grant == "authorization_code")
            {
                // Any code that has not been used here before is accepted, and client_id,
                // client_secret and redirect_uri are not checked. Google's endpoint only exchanges
                // codes it issued itself for that client, and it answers other codes with an
                // error.
                var code = call.FormValue("code");
                if (string.IsNullOrEmpty(code))
                    return Reply.Json(400, new JObject { ["error"] = "invalid_request", ["error_description"] = "Missing required parameter: code" });
                var used = Store.Table("googleCodes");
                if (used[code] != null)
                    return Reply.Json(400, new JObject { ["error"] = "invalid_grant", ["error_description"] = "Bad Request" });
                used[code] = Clinical.Iso(DateTimeOffset.Now);
                refresh = "1//" + Token(40);
                refreshTokens[refresh] = new JObject { ["clientId"] = call.FormValue("client_id"), ["issued"] = Clinical.Iso(DateTimeOffset.Now) };
            }
            else if (grant == "refresh_token")
            {
                refresh = call.FormValue("refresh_token");
                // Refresh tokens given out here are kept for good and never expire or get revoked.
                // Google's refresh tokens can be revoked or expire, and Google then answers with
                // invalid_grant.
                if (string.IsNullOrEmpty(refresh) || refreshTokens[refresh] == null)
                    return Reply.Json(400, new JObject { ["error"] = "invalid_grant", ["error_description"] = "Token has been expired or revoked." });
            }
            else
            {
                return Reply.Json(400, new JObject { ["error"] = "unsupported_grant_type", ["error_description"] = "Invalid grant_type: " + grant });
            }
            // Both grants get the same answer. Here a refresh also returns the refresh_token, the
            // scope is always this fixed text whatever was asked for, and no id_token is given.
            // Google's answer to a refresh normally leaves out refresh_token, lists the scopes
            // actually granted, and includes an id_token when openid was requested.
            return Reply.Json(200, new JObject
            {
                ["access_token"] = "ya29." + Token(60),
                ["expires_in"] = 3599,
                ["refresh_token"] = refresh,
                ["scope"] = "openid email profile",
                ["token_type"] = "Bearer"
            });
        }

        private static string Token(int length)
        {
            const string letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789-_";
            var random = new Random();
            return new string(Enumerable.Range(0, length).Select(_ => letters[random.Next(letters.Length)]).ToArray());
        }

        // ---- profiles.example ----

        private static Reply Placeholder(Call call)
        {
            var path = Path.Combine(AppContext.BaseDirectory, "data", "profile-placeholder.png");
            return File.Exists(path) ? Reply.File("image/png", File.ReadAllBytes(path)) : Reply.Error(404, "no picture");
        }
    }
}
