// Stands in for the care server (https://care.example/restapi/v1/): cities, payment modalities,
// professional services, professionals and their free time slots (worked out from the weekly hours
// in data/professionals.json minus what is booked), schedules (booked, listed by person, status,
// cancelled; payment always "not paid"), providers, price/phone audits, partners and their sales,
// and reactions (favourite partners). Pictures named in the seed data are drawn here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace DalvaRio.StubServer
{
    public static class Care
    {
        private const string Base = "/care.example/restapi/v1/";
        private const string DateTimeForm = "yyyy-MM-dd'T'HH:mm:ss";

        public static void Map()
        {
            Router.Map("GET", Base + "cities/search/findByFullIndex", Cities);
            Router.Map("GET", Base + "cities/search/findByFullIndexWithAgreementHealthType", CitiesWithPartners);
            Router.Map("GET", Base + "paymentMethods/search/findByCity", PaymentModes);
            Router.Map("GET", Base + "professionalServices/search/findByFullIndex", ProfessionalServices);
            Router.Map("GET", Base + "calendars/search/findByFullIndex", Search);
            Router.Map("GET", Base + "professionals/search/findByFullIndex", Search);
            Router.Map("GET", Base + "providers/search/findByFullIndex", Search);
            Router.Map("GET", Base + "providers/{uuid}", Provider);
            Router.Map("POST", Base + "audits/register", Audit);
            Router.Map("POST", Base + "calendars/schedule/register", Book);
            Router.Map("GET", Base + "calendars/schedule/search/findByPerson", SchedulesOfPerson);
            Router.Map("POST", Base + "calendars/schedule/{uuid}/delete", Cancel);
            Router.Map("POST", Base + "calendars/schedule/{uuid}/status/history", StatusHistory);
            Router.Map("GET", Base + "calendars/schedule/{uuid}/payment", PaymentStatus);
            Router.Map("GET", Base + "partners/search/findByFullIndex", Partners);
            Router.Map("POST", Base + "reactions/register", React);
            Router.Map("POST", Base + "reactions/change/{uuid}", ChangeReaction);
            Router.Map("GET", Base + "images/{name}", Picture, true);
        }

        // ---- helpers ----

        private static bool Same(string a, string b) => External.Fold(a).Trim() == External.Fold(b).Trim();

        private static bool Has(string text, string part) => string.IsNullOrWhiteSpace(part) || External.Fold(text).Contains(External.Fold(part).Trim());

        private static int Number(Call call, string name, int otherwise) => int.TryParse(call.Query(name), out var n) && n >= 0 ? n : otherwise;

        private static JObject Page(IEnumerable<JToken> all, int page, int size)
        {
            var list = all.ToList();
            return Mpi.Pagination(new JArray(list.Skip(page * size).Take(size)), list.Count, size);
        }

        /// <summary>Seed picture URLs (https://care.example/...) pointed at this server.</summary>
        private static T Local<T>(Call call, T token) where T : JToken
        {
            var copy = (T)token.DeepClone();
            foreach (var value in copy.SelectTokens("$..*").OfType<JValue>().Where(v => v.Type == JTokenType.String).ToList())
                if (((string)value).StartsWith("https://care.example/"))
                    value.Value = call.BaseUrl + "/care.example/" + ((string)value).Substring("https://care.example/".Length);
            return copy;
        }

        private static IEnumerable<JObject> Professionals() => Store.SeedList("professionals").Cast<JObject>();

        private static JObject Service(string idOrUuid) =>
            Store.SeedList("services").Cast<JObject>().FirstOrDefault(s => (string)s["id"] == idOrUuid || (string)s["uuid"] == idOrUuid);

        private static (JObject Professional, JObject Calendar) Calendar(string uuid)
        {
            foreach (var professional in Professionals())
                foreach (JObject calendar in professional["calendars"])
                    if ((string)calendar["uuid"] == uuid)
                        return (professional, calendar);
            return (null, null);
        }

        private static bool InCity(JObject professional, string city, string state) =>
            (string.IsNullOrWhiteSpace(city) || Same((string)professional["location"]["cityName"], city))
            && (string.IsNullOrWhiteSpace(state) || Same((string)professional["location"]["stateIdAlternative"], state));

        /// <summary>
        /// Whether the professional takes the modality: a payment mode's id or uuid, or the uuid of one of
        /// the professional's health operators or agreements (the name search sends those).
        /// </summary>
        private static bool Accepts(JObject professional, string modality)
        {
            if (string.IsNullOrWhiteSpace(modality))
                return true;
            modality = modality.Trim();
            var payment = Store.SeedList("payments").Cast<JObject>().FirstOrDefault(p => (string)p["uuid"] == modality);
            var id = payment != null ? (string)payment["id"] : modality;
            return professional["modalities"].Any(m => (string)m == id)
                || professional["healthOperators"].Any(o => (string)o["uuid"] == modality || o["agreementHealth"].Any(a => (string)a["uuid"] == modality));
        }

        // ---- cities, payment modes, services ----

        private static Reply Cities(Call call)
        {
            var cities = Store.SeedList("cities").Cast<JObject>().Where(c => Has((string)c["name"], call.Query("q")));
            cities = string.Equals(call.Query("direction"), "desc", StringComparison.OrdinalIgnoreCase)
                ? cities.OrderByDescending(c => External.Fold((string)c["name"])) : cities.OrderBy(c => External.Fold((string)c["name"]));
            return Reply.Json(200, Page(cities, Number(call, "page", 0), Number(call, "size", 100)));
        }

        private static Reply CitiesWithPartners(Call call)
        {
            var partners = Store.SeedList("partners").Cast<JObject>().ToList();
            var cities = Store.SeedList("cities").Cast<JObject>()
                .Where(c => Has((string)c["name"], call.Query("q")))
                .Where(c => partners.Any(p => Same((string)p["typeAddressesENDCOMERCIALDetails"][0]["cityName"], (string)c["name"])
                                              && Same((string)p["typeAddressesENDCOMERCIALDetails"][0]["stateIdAlternative"], (string)c["stateAcronym"])));
            cities = string.Equals(call.Query("direction"), "desc", StringComparison.OrdinalIgnoreCase)
                ? cities.OrderByDescending(c => External.Fold((string)c["name"])) : cities.OrderBy(c => External.Fold((string)c["name"]));
            return Reply.Json(200, Page(cities.Select(c =>
            {
                var city = (JObject)c.DeepClone();
                city["ibgeCode"] = c["ibgeCode"].ToString();
                return city;
            }), Number(call, "page", 0), Number(call, "size", 20)));
        }

        /// <summary>Modes offered in the city (a mode without a city list is offered everywhere), matching q.</summary>
        private static Reply PaymentModes(Call call)
        {
            var place = call.Query("cityName") + "/" + call.Query("state");
            var modes = Store.SeedList("payments").Cast<JObject>()
                .Where(p => p["cities"] == null || p["cities"].Type == JTokenType.Null || p["cities"].Any(c => Same((string)c, place)))
                .Where(p => Has((string)p["text"], call.Query("q")))
                .Select(p => new JObject { ["id"] = p["id"], ["uuid"] = p["uuid"], ["text"] = p["text"], ["type"] = p["type"], ["group"] = p["group"], ["groupOrder"] = p["groupOrder"] });
            return Reply.Json(200, Page(modes, 0, 100));
        }

        /// <summary>Services some professional of the city performs under the modality, matching q.</summary>
        private static Reply ProfessionalServices(Call call)
        {
            var offered = Professionals()
                .Where(p => InCity(p, call.Query("cityName"), call.Query("state")) && Accepts(p, call.Query("modalityId")))
                .SelectMany(p => p["calendars"].Select(c => (string)c["serviceId"])).Distinct().ToList();
            var services = Store.SeedList("services").Cast<JObject>()
                .Where(s => offered.Contains((string)s["id"]) && (Has((string)s["name"], call.Query("q")) || Has((string)s["category"], call.Query("q"))));
            return Reply.Json(200, Page(services, Number(call, "page", 0), Math.Max(1, Number(call, "size", 20))));
        }

        // ---- professionals and time slots ----

        private static bool Booked(string calendar, DateTime when) =>
            Store.List("schedules").Any(s => (string)s["uuidServiceCalendar"] == calendar && (string)s["state"] == "SCHEDULED"
                                             && DateTime.ParseExact((string)s["datetimeSchedule"], DateTimeForm, CultureInfo.InvariantCulture) == when);

        /// <summary>The calendar's free slots on the days from..to: its weekdays and hours, in the future, not booked.</summary>
        private static IEnumerable<DateTime> FreeSlots(JObject calendar, DateTime from, DateTime to)
        {
            var start = TimeSpan.Parse((string)calendar["start"], CultureInfo.InvariantCulture);
            var end = TimeSpan.Parse((string)calendar["end"], CultureInfo.InvariantCulture);
            var step = TimeSpan.FromMinutes((int)calendar["duration"]);
            var days = calendar["weekdays"].Select(d => (int)d).ToList();
            for (var day = from.Date; day <= to.Date; day = day.AddDays(1))
            {
                if (!days.Contains((int)day.DayOfWeek))
                    continue;
                for (var t = start; t + step <= end; t += step)
                {
                    var slot = day + t;
                    if (slot > DateTime.Now && !Booked((string)calendar["uuid"], slot))
                        yield return slot;
                }
            }
        }

        private static JObject Price(JObject calendar)
        {
            var price = calendar["price"];
            var normal = double.Parse((string)price["normalPrice"], CultureInfo.InvariantCulture);
            var final = double.Parse((string)price["finalPrice"], CultureInfo.InvariantCulture);
            return new JObject
            {
                ["normalPrice"] = price["normalPrice"],
                ["finalPrice"] = price["finalPrice"],
                ["discountPercent"] = price["discountPercent"],
                ["discountMoney"] = (normal - final).ToString("0.00", CultureInfo.InvariantCulture),
                ["showToClientValue"] = "1",
                ["msgToClientValueHide"] = ""
            };
        }

        private static JObject ProviderProfessional(JObject professional, JObject service) => new JObject
        {
            ["uuid"] = professional["profileUuid"],
            ["name"] = professional["name"],
            ["licence"] = professional["licence"],
            ["specialties"] = service?["name"],
            ["occupationArea"] = service?["category"],
            ["profile"] = professional["businessName"],
            ["professional"] = new JObject
            {
                ["uuid"] = professional["profileUuid"],
                ["name"] = professional["name"],
                ["licence"] = professional["licence"],
                ["specialties"] = service?["name"],
                ["profession"] = new JObject { ["uuid"] = professional["profileUuid"], ["name"] = service?["professionalGroup"] }
            }
        };

        /// <summary>A calendar as ScheduleTime: free slots of the days asked, or else the next free one.</summary>
        private static JObject ScheduleTime(JObject professional, JObject calendar, DateTime from, DateTime to)
        {
            var service = Service((string)calendar["serviceId"]);
            var step = (int)calendar["duration"];
            var slots = FreeSlots(calendar, from, to).ToList();
            var next = slots.Count > 0 ? (DateTime?)slots[0] : FreeSlots(calendar, to.AddDays(1), to.AddDays(60)).Cast<DateTime?>().FirstOrDefault();
            return new JObject
            {
                ["uuid"] = calendar["uuid"],
                ["scheduleName"] = service?["name"] + " - " + professional["name"],
                ["service"] = service?["name"],
                ["date"] = from.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                ["serviceSchedules"] = new JArray(slots.Select(s => new JObject
                {
                    ["duration"] = step,
                    ["startDateTime"] = s.ToString(DateTimeForm, CultureInfo.InvariantCulture),
                    ["endDateTime"] = s.AddMinutes(step).ToString(DateTimeForm, CultureInfo.InvariantCulture),
                    ["startTime"] = s.ToString("HH:mm", CultureInfo.InvariantCulture),
                    ["endTime"] = s.AddMinutes(step).ToString("HH:mm", CultureInfo.InvariantCulture),
                    ["timeZoneZ"] = "-03:00"
                })),
                ["nextSchedule"] = next?.ToString(DateTimeForm, CultureInfo.InvariantCulture) ?? "",
                ["responseTime"] = calendar["responseTime"],
                ["price"] = Price(calendar),
                ["allowConcomitantSchedule"] = (string)calendar["allowConcomitantSchedule"] ?? "0",
                ["concomitantScheduleLimit"] = (string)calendar["concomitantScheduleLimit"] ?? "1",
                ["fitting"] = calendar["fitting"],
                ["providerProfessional"] = ProviderProfessional(professional, service)
            };
        }

        private static JObject ServiceOf(JObject calendar)
        {
            var service = Service((string)calendar["serviceId"]);
            return new JObject
            {
                ["uuid"] = service["uuid"],
                ["name"] = service["name"],
                ["description"] = service["description"],
                ["serviceArea"] = service["serviceArea"],
                ["homecare"] = service["homecare"],
                ["type"] = service["type"],
                ["category"] = service["category"],
                ["professionalGroup"] = service["professionalGroup"],
                ["billingPurpose"] = "1",
                ["finalPrice"] = calendar["price"]["finalPrice"],
                ["uuidProfessionalServicePerformer"] = calendar["performer"]
            };
        }

        /// <summary>The professional as ProfessionalInfo with the given calendars.</summary>
        private static JObject Info(Call call, JObject professional, List<JObject> calendars, DateTime from, DateTime to)
        {
            var first = Service((string)calendars.FirstOrDefault()?["serviceId"]);
            var info = new JObject();
            foreach (var name in new[] { "id", "uuid", "name", "businessName", "licence", "location", "photoPresentation", "contacts", "ratingAvg", "ratingAmount",
                                         "technicalManager", "profileTM", "profileUuid", "partnerTypeHtml", "healthOperators", "paymentMethods" })
                info[name] = professional[name];
            info["professionalServices"] = new JArray(calendars.Select(ServiceOf));
            info["serviceCalendars"] = new JArray(calendars.Select(c => ScheduleTime(professional, c, from, to)));
            info["cardPresentation"] = new JObject
            {
                ["title"] = professional["businessName"],
                ["subTitle1"] = professional["name"],
                ["subTitle2"] = professional["licence"],
                ["serviceTitle"] = (string)first?["type"] == "exam" ? "Exame" : "Especialidade",
                ["service"] = first?["name"],
                ["serviceColor"] = (string)first?["type"] == "exam" ? "#43A047" : "#1E88E5",
                ["photoPresentation"] = professional["photoPresentation"]
            };
            return Local(call, info);
        }

        private static DateTime Day(string text, DateTime otherwise) =>
            DateTime.TryParseExact(text ?? "", "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var day) ? day : otherwise;

        /// <summary>
        /// Professionals (one entry per professional with the calendars that fit; the calendars search: one
        /// entry per calendar that fits) by q, city/state,
        /// serviceId (id or uuid), modalityId, provider, performer; slots for dateStart..dateEnd
        /// (onlyWithSchedule=1: only the calendars booked online, i.e. with a free slot on those days or a
        /// next one, as nextSchedule; a calendar without weekly hours is by phone only).
        /// </summary>
        private static Reply Search(Call call)
        {
            var from = Day(call.Query("dateStart"), DateTime.Today);
            var to = Day(call.Query("dateEnd"), from);
            if (to < from)
                to = from;
            var service = string.IsNullOrWhiteSpace(call.Query("serviceId")) ? null : Service(call.Query("serviceId").Trim());
            if (!string.IsNullOrWhiteSpace(call.Query("serviceId")) && service == null)
                return Reply.Json(200, Mpi.Pagination(new JArray(), 0, 10));
            var provider = call.Query("uuidProvider") ?? "";
            var performer = call.Query("uuidProfessionalServicePerformer") ?? "";
            var professional = call.Query("uuidProviderProfessional") ?? "";
            var q = call.Query("q");

            var found = new List<JObject>();
            foreach (var p in Professionals())
            {
                if (!InCity(p, call.Query("cityName"), call.Query("state")) || !Accepts(p, call.Query("modalityId")))
                    continue;
                if ((provider != "" && (string)p["uuid"] != provider) || (professional != "" && (string)p["profileUuid"] != professional))
                    continue;
                var calendars = p["calendars"].Cast<JObject>()
                    .Where(c => service == null || (string)c["serviceId"] == (string)service["id"])
                    .Where(c => performer == "" || (string)c["performer"] == performer)
                    .Where(c => Has((string)p["name"], q) || Has((string)p["businessName"], q) || Has((string)Service((string)c["serviceId"])?["name"], q))
                    .Where(c => call.Query("onlyWithSchedule") != "1" || FreeSlots(c, from, to.AddDays(60)).Any())
                    .ToList();
                if (calendars.Count > 0 && call.Path.Contains("/calendars/search/"))
                    found.AddRange(calendars.Select(c => Info(call, p, new List<JObject> { c }, from, to)));
                else if (calendars.Count > 0)
                    found.Add(Info(call, p, calendars, from, to));
            }
            return Reply.Json(200, Page(found, Number(call, "page", 0), 10));
        }

        private static Reply Provider(Call call)
        {
            var professional = Professionals().FirstOrDefault(p => (string)p["uuid"] == call["uuid"]);
            if (professional == null)
                return Reply.Error(404, "Prestador não encontrado.");
            var info = Info(call, professional, professional["calendars"].Cast<JObject>().ToList(), DateTime.Today, DateTime.Today);
            info["providerObservationsTitle"] = professional["providerObservationsTitle"];
            return Reply.Json(200, info);
        }

        private static Reply Audit(Call call)
        {
            var body = call.Json();
            if (string.IsNullOrEmpty((string)body?["actionAudit"]) || string.IsNullOrEmpty((string)body["uuidEntity"]))
                return Reply.Error(400, "actionAudit and uuidEntity are required");
            var audit = new JObject
            {
                ["uuid"] = Store.NewId(),
                ["actionAudit"] = body["actionAudit"],
                ["uuidEntity"] = body["uuidEntity"],
                ["user"] = Accounts.UserOf(call)?["uuid"],
                ["dateRegister"] = Clinical.Iso(DateTimeOffset.Now)
            };
            Store.List("audits").Add(audit);
            return Reply.Json(201, new JObject { ["uuid"] = audit["uuid"], ["actionAudit"] = audit["actionAudit"], ["uuidEntity"] = audit["uuidEntity"] });
        }

        // ---- schedules ----

        /// <summary>
        /// Books the slot for every person in the list (one schedule each). A slot that is not free
        /// is refused with 200 and ErrorDescriprion, as the caller reads it.
        /// </summary>
        private static Reply Book(Call call)
        {
            var user = Accounts.UserOf(call);
            if (user == null)
                return Reply.Error(401, "accessTokenKey has no session");
            var body = call.Json();
            if (body == null)
                return Reply.Error(400, "schedule body is not JSON");
            var (professional, calendar) = Calendar((string)body["uuidServiceCalendar"]);
            if (calendar == null)
                return Reply.Json(200, new JObject { ["ErrorDescriprion"] = "Agenda não encontrada." });
            if (!DateTime.TryParse((string)body["datetimeSchedule"], CultureInfo.InvariantCulture, DateTimeStyles.None, out var when))
                return Reply.Json(200, new JObject { ["ErrorDescriprion"] = "Data do agendamento inválida." });
            when = new DateTime(when.Year, when.Month, when.Day, when.Hour, when.Minute, 0);
            if (!FreeSlots(calendar, when.Date, when.Date).Contains(when))
                return Reply.Json(200, new JObject { ["ErrorDescriprion"] = "Este horário não está mais disponível." });

            var agreement = (string)body["uuidAgreementHealth"];
            var pps = (string)body["allowAccessPPS"];
            var bookedBy = (string)body["uuidPerson"];
            var people = ((string)body["uuidSchedulePeople"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Distinct().ToList();
            if (people.Count == 0)
                people.Add(bookedBy ?? (string)user["uuidPerson"]);

            var group = Store.NewId();
            var made = people.Select(person => new JObject
            {
                ["uuid"] = Store.NewId(),
                ["group"] = group,
                ["uuidServiceCalendar"] = calendar["uuid"],
                ["uuidProfessionalService"] = (string)body["uuidProfessionalService"] ?? (string)Service((string)calendar["serviceId"])["uuid"],
                ["person"] = person,
                ["bookedBy"] = bookedBy ?? user["uuidPerson"],
                ["user"] = user["uuid"],
                ["datetimeSchedule"] = when.ToString(DateTimeForm, CultureInfo.InvariantCulture),
                ["uuidHealthOperator"] = body["uuidHealthOperator"],
                ["uuidAgreementHealth"] = agreement,
                ["allowAccessPPS"] = pps,
                ["beneficiaryDocumentNumber"] = body["beneficiaryDocumentNumber"],
                ["paymentMethodIdAlternative"] = body["paymentMethodIdAlternative"],
                ["reasonConsultation"] = body["reasonConsultation"],
                ["observation"] = body["observation"],
                ["state"] = "SCHEDULED",
                ["paid"] = false,
                ["dateRegister"] = Clinical.Iso(DateTimeOffset.Now)
            }).ToList();
            foreach (var schedule in made)
                Store.List("schedules").Add(schedule);
            return Reply.Json(201, View(call, made[0]));
        }

        /// <summary>A schedule as ServiceScheduled.</summary>
        private static JObject View(Call call, JObject schedule)
        {
            var (professional, calendar) = Calendar((string)schedule["uuidServiceCalendar"]);
            var service = Service((string)calendar["serviceId"]);
            var when = DateTime.ParseExact((string)schedule["datetimeSchedule"], DateTimeForm, CultureInfo.InvariantCulture);
            var active = (string)schedule["state"] == "SCHEDULED";
            var person = Mpi.Party((string)schedule["person"]);
            var normal = double.Parse((string)calendar["price"]["normalPrice"], CultureInfo.InvariantCulture);
            var final = double.Parse((string)calendar["price"]["finalPrice"], CultureInfo.InvariantCulture);
            var operatorUuid = (string)schedule["uuidHealthOperator"];
            var healthOperator = professional["healthOperators"].FirstOrDefault(o => (string)o["uuid"] == operatorUuid);
            var exam = (string)service["type"] == "exam";
            return Local(call, new JObject
            {
                ["uuidServiceScheduled"] = schedule["group"],
                ["uuidWhoConsumeService"] = schedule["uuid"],
                ["uuidServiceCalendar"] = calendar["uuid"],
                ["uuidProfessionalService"] = service["uuid"],
                ["uuidProfessional"] = professional["profileUuid"],
                ["uuidProvider"] = professional["uuid"],
                ["uuidPerson"] = schedule["person"],
                ["uuidClient"] = schedule["person"],
                ["scheduleName"] = service["name"] + " - " + professional["name"],
                ["typeAttendance"] = exam ? "Exame" : "Consulta",
                ["typeAttendanceColor"] = exam ? "#43A047" : "#1E88E5",
                ["stateI18nCode"] = StateCode(schedule),
                ["stateI18nText"] = active ? "Agendado" : "Cancelado",
                ["mayCancel"] = active && when > DateTime.Now ? "true" : "false",
                ["datetimeSchedule"] = schedule["datetimeSchedule"],
                ["provider"] = new JObject
                {
                    ["id"] = professional["id"],
                    ["uuid"] = professional["uuid"],
                    ["name"] = professional["name"],
                    ["businessName"] = professional["businessName"],
                    ["licence"] = professional["licence"],
                    ["photoPresentation"] = professional["photoPresentation"],
                    ["location"] = professional["location"],
                    ["ratingAvg"] = professional["ratingAvg"],
                    ["ratingAmount"] = professional["ratingAmount"],
                    ["technicalManager"] = professional["technicalManager"],
                    ["profileTM"] = professional["profileTM"],
                    ["profileUuid"] = professional["profileUuid"],
                    ["contacts"] = professional["contacts"]
                },
                ["providerName"] = professional["businessName"],
                ["providerLocation"] = professional["location"],
                ["professionalName"] = professional["name"],
                ["technicalManager"] = professional["technicalManager"],
                ["professionalServiceName"] = service["name"],
                ["professionalService"] = service.DeepClone(),
                ["serviceCalendar"] = new JObject
                {
                    ["scheduleName"] = service["name"] + " - " + professional["name"],
                    ["responseTime"] = calendar["responseTime"],
                    ["providerProfessional"] = ProviderProfessional(professional, service)
                },
                ["client"] = new JObject
                {
                    ["resourceId"] = person?["id"] ?? 0,
                    ["name"] = Mpi.Data(person, Mpi.NameKey),
                    ["uuid"] = schedule["person"],
                    ["uuidPerson"] = schedule["person"],
                    ["idDomainAlternative"] = person?["domain"]
                },
                ["normalPrice"] = (long)normal,
                ["finalPrice"] = final,
                ["discountMoney"] = normal - final,
                ["discountPercent"] = double.Parse((string)calendar["price"]["discountPercent"], CultureInfo.InvariantCulture),
                ["discountDescription"] = "Desconto do cartão",
                ["schedulingConfirmed"] = active ? 1 : 0,
                ["fitting"] = long.Parse((string)calendar["fitting"]),
                ["nameHealthOperator"] = healthOperator?["name"] ?? "Particular",
                ["msgScheduledToClientTitle"] = active ? "Agendamento confirmado" : "Agendamento cancelado",
                ["msgScheduledToClientSubtitle"] = when.ToString("dd/MM/yyyy 'às' HH:mm", CultureInfo.InvariantCulture) + " - " + professional["businessName"],
                ["price"] = final > 0 ? "R$ " + calendar["price"]["finalPrice"] : null,
                ["paymentStatus"] = "NOT_PAID"
            });
        }

        /// <summary>The schedules of a person, or booked by that person for others, on the days dateStart..dateEnd; 10 a page.</summary>
        private static Reply SchedulesOfPerson(Call call)
        {
            var person = call.Query("uuidPerson");
            var from = Day(call.Query("dateStart"), DateTime.MinValue);
            var to = Day(call.Query("dateEnd"), DateTime.MaxValue.Date);
            var found = Store.List("schedules").Cast<JObject>()
                .Where(s => (string)s["person"] == person || (string)s["bookedBy"] == person)
                .Select(s => (Schedule: s, When: DateTime.ParseExact((string)s["datetimeSchedule"], DateTimeForm, CultureInfo.InvariantCulture)))
                .Where(s => s.When.Date >= from && s.When.Date <= to)
                .OrderBy(s => s.When)
                .Select(s => View(call, s.Schedule));
            return Reply.Json(200, Page(found, Number(call, "page", 0), 10));
        }

        private static JObject Schedule(string uuid) =>
            Store.List("schedules").Cast<JObject>().FirstOrDefault(s => (string)s["uuid"] == uuid) ??
            Store.List("schedules").Cast<JObject>().FirstOrDefault(s => (string)s["group"] == uuid);

        /// <summary>Cancels a schedule (multipart reason, cancelBy); its slot is free again.</summary>
        private static Reply Cancel(Call call)
        {
            var schedule = Schedule(call["uuid"]);
            if (schedule == null)
                return Reply.Error(404, "Agendamento não encontrado.");
            if ((string)schedule["state"] != "SCHEDULED")
                return Reply.Error(409, "Este agendamento já foi cancelado.");
            schedule["state"] = "CANCELED";
            schedule["cancelReason"] = call.FormValue("reason");
            schedule["cancelBy"] = call.FormValue("cancelBy");
            schedule["dateCancel"] = Clinical.Iso(DateTimeOffset.Now);
            return Reply.Json(200, new JObject { ["uuid"] = schedule["uuid"], ["stateI18nCode"] = StateCode(schedule) });
        }

        /// <summary>
        /// The state's terminology code: a cancelled schedule has TXA-0810 (by the client) or TXA-0811
        /// (by the provider), the codes the app's calendar leaves out.
        /// </summary>
        private static string StateCode(JObject schedule) =>
            (string)schedule["state"] != "CANCELED" ? (string)schedule["state"] : (string)schedule["cancelBy"] == "client" ? "TXA-0810" : "TXA-0811";

        private static Reply StatusHistory(Call call)
        {
            var schedule = Schedule(call["uuid"]);
            if (schedule == null)
                return Reply.Error(404, "Agendamento não encontrado.");
            var when = DateTime.ParseExact((string)schedule["datetimeSchedule"], DateTimeForm, CultureInfo.InvariantCulture);
            var registered = Clinical.ParseIso((string)schedule["dateRegister"]).Value.LocalDateTime;
            var items = new JArray(new JObject { ["dateTime"] = registered, ["description"] = "Agendado", ["stepDescription"] = "Agendamento realizado", ["step"] = 1, ["completed"] = 1 });
            if ((string)schedule["state"] == "CANCELED")
                items.Add(new JObject
                {
                    ["dateTime"] = Clinical.ParseIso((string)schedule["dateCancel"]).Value.LocalDateTime,
                    ["description"] = "Cancelado",
                    ["stepDescription"] = "Agendamento cancelado",
                    ["step"] = 2,
                    ["completed"] = 1,
                    ["complement"] = schedule["cancelReason"]
                });
            else
                items.Add(new JObject { ["dateTime"] = when, ["description"] = "Atendimento", ["stepDescription"] = "Atendimento", ["step"] = 2, ["completed"] = when <= DateTime.Now ? 1 : 0 });
            return Reply.Json(200, Mpi.Pagination(items, items.Count, 10));
        }

        /// <summary>Billing state of a schedule: never paid here.</summary>
        private static Reply PaymentStatus(Call call)
        {
            var schedule = Schedule(call["uuid"]);
            if (schedule == null)
                return Reply.Error(404, "Agendamento não encontrado.");
            return Reply.Json(200, new JObject { ["uuid"] = schedule["uuid"], ["paid"] = false, ["status"] = "NOT_PAID", ["description"] = "Pagamento não realizado" });
        }

        // ---- partners and reactions ----

        private static IEnumerable<JObject> Reactions(JObject user, string objectUuid) =>
            Store.List("reactions").Cast<JObject>().Where(r => (string)r["reactionClientUuid"] == (string)user?["uuid"] && (string)r["reactedObjectUuid"] == objectUuid);

        /// <summary>
        /// Partners by country/state/city and q (likedOnly=1: the user's favourites), each with the
        /// user's reactions; with descriptionSpecialized=sales, the partners' sales instead.
        /// </summary>
        private static Reply Partners(Call call)
        {
            var user = Accounts.UserOf(call);
            var sales = call.Query("descriptionSpecialized") == "sales";
            var likedOnly = call.Query("likedOnly") == "1";
            var partners = Store.SeedList("partners").Cast<JObject>()
                .Where(p => string.IsNullOrWhiteSpace(call.Query("country")) || Same(call.Query("country"), (string)p["typeAddressesENDCOMERCIALDetails"][0]["countryIdAlternative"]))
                .Where(p => string.IsNullOrWhiteSpace(call.Query("state")) || Same(call.Query("state"), (string)p["typeAddressesENDCOMERCIALDetails"][0]["stateIdAlternative"]))
                .Where(p => string.IsNullOrWhiteSpace(call.Query("city")) || Same(call.Query("city"), (string)p["typeAddressesENDCOMERCIALDetails"][0]["cityName"]))
                .Where(p => Has((string)p["name"], call.Query("q")) || Has((string)p["businessName"], call.Query("q")) || Has((string)p["keywords"], call.Query("q")))
                .Where(p => !likedOnly || Reactions(user, (string)p["uuid"]).Any(r => (string)r["reactionType"] == "favorite" && (int)r["reactionValueNumeric"] == 1))
                .Where(p => !sales || p["partnerSalesTitle"] != null)
                .Select(p =>
                {
                    var partner = Local(call, p);
                    if (sales)
                    {
                        partner["id"] = p["id"].ToString();
                        partner["healthOperators"] = new JArray();
                        partner["paymentMethods"] = new JArray();
                    }
                    else
                    {
                        partner["reactions"] = new JArray(Reactions(user, (string)p["uuid"]).Select(r => r.DeepClone()));
                    }
                    return partner;
                });
            return Reply.Json(200, Page(partners, Number(call, "page", 0), Math.Max(1, Number(call, "size", 50))));
        }

        /// <summary>
        /// A reaction of the user to an object: favorite (value 1), evaluation (valueNumeric) or
        /// comment (valueText). Registering again updates the user's existing one of that type.
        /// </summary>
        private static Reply React(Call call)
        {
            var user = Accounts.UserOf(call);
            if (user == null)
                return Reply.Error(401, "accessTokenKey has no session");
            var body = call.Json();
            var target = (string)body?["objectIdentifier"];
            var type = (string)body?["reactionType"];
            if (string.IsNullOrEmpty(target) || string.IsNullOrEmpty(type))
                return Reply.Error(400, "objectIdentifier and reactionType are required");
            var reaction = Reactions(user, target).FirstOrDefault(r => (string)r["reactionType"] == type);
            if (reaction == null)
            {
                reaction = new JObject
                {
                    ["reactionUuid"] = Store.NewId(),
                    ["reactionType"] = type,
                    ["reactionClientUuid"] = user["uuid"],
                    ["reactedObjectUuid"] = target,
                    ["reactedObjectIdentifier"] = target,
                    ["reactedObjectType"] = body["objectType"],
                    ["reactedObjectSpecialization"] = body["objectSpecialization"]
                };
                Store.List("reactions").Add(reaction);
            }
            reaction["reactionValueNumeric"] = int.TryParse((string)body["valueNumeric"], out var value) ? value : 1;
            if (body["valueText"] != null)
                reaction["reactionValueText"] = body["valueText"];
            return Reply.Json(201, reaction);
        }

        /// <summary>Turns the user's favourite on or off.</summary>
        private static Reply ChangeReaction(Call call)
        {
            var user = Accounts.UserOf(call);
            if (user == null)
                return Reply.Error(401, "accessTokenKey has no session");
            var reaction = Store.List("reactions").Cast<JObject>().FirstOrDefault(r => (string)r["reactionUuid"] == call["uuid"] && (string)r["reactionClientUuid"] == (string)user["uuid"]);
            if (reaction == null)
                return Reply.Error(404, "Reação não encontrada.");
            reaction["reactionValueNumeric"] = (int)reaction["reactionValueNumeric"] == 1 ? 0 : 1;
            return Reply.Json(200, reaction);
        }

        // ---- pictures ----

        /// <summary>A 96x96 PNG for a seed picture name: a disc in a colour taken from the name.</summary>
        private static Reply Picture(Call call)
        {
            var name = call["name"];
            int hash = name.Aggregate(17, (h, c) => h * 31 + c);
            byte r = (byte)(80 + (hash & 0x7F)), g = (byte)(80 + ((hash >> 7) & 0x7F)), b = (byte)(80 + ((hash >> 14) & 0x7F));
            const int size = 96;
            var raw = new byte[size * (size * 3 + 1)];
            for (int y = 0, i = 0; y < size; y++)
            {
                raw[i++] = 0;
                for (int x = 0; x < size; x++)
                {
                    var inside = (x - 48) * (x - 48) + (y - 48) * (y - 48) <= 40 * 40;
                    raw[i++] = inside ? r : (byte)240;
                    raw[i++] = inside ? g : (byte)240;
                    raw[i++] = inside ? b : (byte)240;
                }
            }
            using (var png = new MemoryStream())
            {
                png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
                var header = new byte[13];
                header[3] = size;
                header[7] = size;
                header[8] = 8;
                header[9] = 2;
                Chunk(png, "IHDR", header);
                using (var packed = new MemoryStream())
                {
                    using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true))
                        z.Write(raw);
                    Chunk(png, "IDAT", packed.ToArray());
                }
                Chunk(png, "IEND", new byte[0]);
                return Reply.File("image/png", png.ToArray());
            }
        }

        private static void Chunk(Stream png, string type, byte[] data)
        {
            var body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++)
                body[i] = (byte)type[i];
            data.CopyTo(body, 4);
            uint crc = 0xFFFFFFFF;
            foreach (var octet in body)
            {
                crc ^= octet;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            crc ^= 0xFFFFFFFF;
            png.Write(new[] { (byte)(data.Length >> 24), (byte)(data.Length >> 16), (byte)(data.Length >> 8), (byte)data.Length });
            png.Write(body);
            png.Write(new[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc });
        }
    }
}
