// Stands in for the clinical server (https://clinical.example/rest/v1/): demographic parties
// (create/update), EHRs, compositions (flat openEHR JSON, stored as sent and listed back by
// template, period and page), composition deletion, folders and folder membership.
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace DalvaRio.StubServer
{
    public static class Clinical
    {
        private const string Base = "/clinical.example/rest/v1/";

        public static void Map()
        {
            Router.Map("POST", Base + "demographics/party", CreateParty);
            Router.Map("POST", Base + "demographics/party/{uuid}/update", UpdateParty);
            Router.Map("POST", Base + "ehr", CreateEhr);
            Router.Map("POST", Base + "composition", SaveComposition);
            Router.Map("DELETE", Base + "composition/{uid}", DeleteComposition);
            Router.Map("GET", Base + "templates/{template}/compositions", ListCompositions);
            Router.Map("POST", Base + "ehr/{ehrId}/folder", CreateFolder);
            Router.Map("POST", Base + "folder/{folderId}/composition/{compositionId}", AddToFolder);
        }

        private static Reply CreateParty(Call call)
        {
            var body = call.Json();
            if (body == null)
                return Reply.Error(400, "party body is not JSON");
            var party = Mpi.NewParty(Mpi.DomainOf(body));
            Mpi.Merge(party, body);
            return Reply.Json(201, new JObject { ["subjectId"] = party["uuid"], ["subjectNamespace"] = party["namespace"], ["action"] = "CREATE" });
        }

        private static Reply UpdateParty(Call call)
        {
            var body = call.Json();
            if (body == null)
                return Reply.Error(400, "party body is not JSON");
            var party = Mpi.Party(call["uuid"]);
            if (party == null)
                return Reply.Error(404, "party not found: " + call["uuid"]);
            Mpi.Merge(party, body);
            return Reply.Json(201, new JObject { ["subjectId"] = party["uuid"], ["subjectNamespace"] = party["namespace"], ["action"] = "UPDATE" });
        }

        /// <summary>One EHR per subject: asking again gives the same ehrId.</summary>
        private static Reply CreateEhr(Call call)
        {
            var subjectId = call.Query("subjectId");
            if (string.IsNullOrEmpty(subjectId))
                return Reply.Error(400, "subjectId missing");
            var ehrs = Store.Table("ehrs");
            var ehr = ehrs.Properties().Select(p => (JObject)p.Value).FirstOrDefault(e => (string)e["subjectId"] == subjectId);
            if (ehr == null)
            {
                ehr = new JObject
                {
                    ["ehrId"] = Store.NewId(),
                    ["subjectId"] = subjectId,
                    ["subjectNamespace"] = call.Query("subjectNamespace"),
                    ["commiterId"] = call.Query("commiterId"),
                    ["timeCreated"] = Iso(DateTimeOffset.Now)
                };
                ehrs[(string)ehr["ehrId"]] = ehr;
            }
            return Reply.Json(200, ehr);
        }

        private static Reply SaveComposition(Call call)
        {
            var ehrId = call.Query("ehrId");
            var templateId = call.Query("templateId");
            if (string.IsNullOrEmpty(templateId))
                return Reply.Error(400, "templateId missing");
            if (string.IsNullOrEmpty(ehrId) || Store.Table("ehrs")[ehrId] == null)
                return Reply.Error(404, "ehr not found: " + ehrId);
            var body = call.Json();
            if (body == null)
                return Reply.Error(400, "composition body is not JSON");

            var uid = Store.NewId();
            Store.List("compositions").Add(new JObject
            {
                ["compositionUuid"] = uid,
                ["compositionId"] = uid + "::clinical.example::1",
                ["ehrId"] = ehrId,
                ["templateId"] = templateId,
                ["namespace"] = (string)body["composer/external_ref/namespace"] ?? (string)Store.Table("ehrs")[ehrId]["subjectNamespace"],
                ["version"] = "1",
                ["status"] = "COMPLETE",
                ["content"] = body.ToString(Newtonsoft.Json.Formatting.None),
                ["dateRegister"] = Iso(DateTimeOffset.Now),
                ["startTimeEvent"] = call.Query("startTimeEvent"),
                ["endTimeEvent"] = call.Query("endTimeEvent")
            });
            return Reply.Json(201, new JObject { ["compositionUid"] = uid });
        }

        private static Reply DeleteComposition(Call call)
        {
            var list = Store.List("compositions");
            var found = list.FirstOrDefault(c => (string)c["compositionUuid"] == call["uid"]
                                                 && (string.IsNullOrEmpty(call.Query("ehrId")) || (string)c["ehrId"] == call.Query("ehrId")));
            if (found == null)
                return Reply.Error(404, "composition not found: " + call["uid"]);
            found.Remove();
            foreach (var folder in Store.Table("folders").Properties())
                ((JArray)folder.Value["compositions"]).Where(x => (string)x == call["uid"]).ToList().ForEach(x => x.Remove());
            return Reply.Json(200, new JObject { ["compositionUid"] = call["uid"], ["action"] = "DELETE" });
        }

        /// <summary>
        /// Compositions of one template, filtered by EHR (or namespace), status, and a period on the
        /// event time (periodAttribute=dateRegister: on the registration time), or registered after
        /// AfterDateComposition; paged by page/size. With resultList (the "with URLs" form) each
        /// content is a JSON object, otherwise a JSON string; that form lists the caller's EHR:
        /// resultList=shared what someone else composed there (shared with the caller), any other
        /// value what the caller composed, their file URLs on this server's current address.
        /// </summary>
        private static Reply ListCompositions(Call call)
        {
            var ehrId = call.Query("ehrId");
            var ns = call.Query("namespace");
            var status = call.Query("status");
            var byRegister = string.Equals(call.Query("periodAttribute"), "dateRegister", StringComparison.OrdinalIgnoreCase);
            var start = ParseIso(call.Query("startPeriod"));
            var end = ParseIso(call.Query("endPeriod"));
            var after = ParseIso(call.Query("AfterDateComposition"));
            var asObject = call.Query("resultList") != null;
            var person = (string)Accounts.UserOf(call)?["uuidPerson"];

            var items = Store.List("compositions").Cast<JObject>()
                .Where(c => (string)c["templateId"] == call["template"])
                .Where(c => asObject ? (string)Store.Table("ehrs")[(string)c["ehrId"]]?["subjectId"] == person
                                       && ((string)JObject.Parse((string)c["content"])["composer/external_ref/id/value"] == person) != (call.Query("resultList") == "shared")
                    : !string.IsNullOrEmpty(ehrId) ? (string)c["ehrId"] == ehrId : string.IsNullOrEmpty(ns) || (string)c["namespace"] == ns)
                .Where(c => string.IsNullOrEmpty(status) || string.Equals((string)c["status"], status, StringComparison.OrdinalIgnoreCase))
                .Where(c =>
                {
                    var registered = ParseIso((string)c["dateRegister"]).Value;
                    var when = byRegister ? registered : ParseIso((string)c["startTimeEvent"]) ?? registered;
                    return (start == null || when >= start) && (end == null || when <= end) && (after == null || registered > after);
                })
                .ToList();

            int page = int.TryParse(call.Query("page"), out var p) ? Math.Max(p, 0) : 0;
            int size = int.TryParse(call.Query("size"), out var s) && s > 0 ? s : 9999;
            var pageItems = new JArray(items.Skip(page * size).Take(size).Select(c =>
            {
                var item = (JObject)c.DeepClone();
                item.Remove("templateId");
                if (asObject)
                {
                    item["content"] = JObject.Parse((string)c["content"]);
                    foreach (var uri in ((JObject)item["content"]).Properties().Where(x => x.Name.EndsWith("/value/uri")))
                        uri.Value = External.Rebase(call, (string)uri.Value);
                }
                return item;
            }));
            return Reply.Json(200, new JObject
            {
                ["items"] = pageItems,
                ["totalElements"] = items.Count,
                ["page"] = page,
                ["size"] = size
            });
        }

        /// <summary>One folder per EHR and path: asking again gives the same folderId.</summary>
        private static Reply CreateFolder(Call call)
        {
            var ehrId = call["ehrId"];
            if (Store.Table("ehrs")[ehrId] == null)
                return Reply.Error(404, "ehr not found: " + ehrId);
            var body = call.Json();
            var path = (string)body?.SelectToken("folders[0].name.value") ?? (string)body?.SelectToken("name.value");
            if (string.IsNullOrEmpty(path))
                return Reply.Error(400, "folder name missing");

            var folders = Store.Table("folders");
            var folder = folders.Properties().Select(x => (JObject)x.Value).FirstOrDefault(f => (string)f["ehrId"] == ehrId && (string)f["name"] == path);
            var created = folder == null;
            if (created)
            {
                folder = new JObject { ["folderId"] = Store.NewId(), ["ehrId"] = ehrId, ["name"] = path, ["compositions"] = new JArray() };
                folders[(string)folder["folderId"]] = folder;
            }
            return Reply.Json(created ? 201 : 200, new JObject { ["folderId"] = folder["folderId"], ["ehrId"] = ehrId, ["name"] = path });
        }

        private static Reply AddToFolder(Call call)
        {
            var folder = Store.Table("folders")[call["folderId"]] as JObject;
            if (folder == null)
                return Reply.Error(404, "folder not found: " + call["folderId"]);
            if (!Store.List("compositions").Any(c => (string)c["compositionUuid"] == call["compositionId"]))
                return Reply.Error(404, "composition not found: " + call["compositionId"]);
            var list = (JArray)folder["compositions"];
            if (!list.Any(x => (string)x == call["compositionId"]))
                list.Add(call["compositionId"]);
            return Reply.Json(200, new JObject { ["folderId"] = folder["folderId"], ["compositionUid"] = call["compositionId"] });
        }

        /// <summary>The app's date form: yyyyMMdd'T'HHmmss,fff and the UTC offset as +hhmm/-hhmm.</summary>
        public static string Iso(DateTimeOffset t) =>
            t.ToString("yyyyMMdd'T'HHmmss,fff", CultureInfo.InvariantCulture) + (t.Offset < TimeSpan.Zero ? "-" : "+") + t.Offset.Duration().ToString("hhmm");

        private static readonly Regex IsoForm = new Regex(@"^(\d{8})T(\d{6})(?:,(\d{1,3}))?([+-]?)(\d{4})$");

        /// <summary>Reads the app's date form (milliseconds 1-3 digits, offset sign optional), else null.</summary>
        public static DateTimeOffset? ParseIso(string text)
        {
            var m = IsoForm.Match(text?.Trim() ?? "");
            if (!m.Success)
                return null;
            var offset = new TimeSpan(int.Parse(m.Groups[5].Value.Substring(0, 2)), int.Parse(m.Groups[5].Value.Substring(2)), 0);
            if (m.Groups[4].Value == "-")
                offset = -offset;
            if (!DateTime.TryParseExact(m.Groups[1].Value + m.Groups[2].Value, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var local))
                return null;
            var ms = m.Groups[3].Success ? int.Parse(m.Groups[3].Value) : 0;
            try
            {
                return new DateTimeOffset(local.AddMilliseconds(ms), offset);
            }
            catch (ArgumentOutOfRangeException)
            {
                return local.Year < 2 ? DateTimeOffset.MinValue : DateTimeOffset.MaxValue;
            }
        }
    }
}
