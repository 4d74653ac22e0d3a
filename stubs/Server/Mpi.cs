// Stands in for the guardian master-person index (https://guardian.example/mpi/v1/): people (the
// demographic parties the clinical server creates and updates), people groups (one per domain),
// person relationships (dependents, emergency contacts), personal documents (the photo URL) and
// personal contacts (e-mail and phone).
using System;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DalvaRio.StubServer
{
    public static class Mpi
    {
        private const string Base = "/guardian.example/mpi/v1/";

        private const string P = "[openEHR-DEMOGRAPHIC-PERSON.person-patient.v1]";
        private const string PD = P + "/details[at0001][openEHR-DEMOGRAPHIC-ITEM_TREE.person_details]";
        private const string NM = P + "/identities[at0002.1][openEHR-DEMOGRAPHIC-PARTY_IDENTITY.person_name.v1]/details[at0001]/items";
        public const string NameKey = NM + "[at0010]/value";
        public const string SocialNameKey = NM + "[at0002]/value";
        public const string BirthKey = PD + "/items[at0001]/items[at0010]/value";
        public const string SexKey = PD + "/items[at0001]/items[at0017]/value/defining_code";
        public const string EthnicityKey = PD + "/items[at0034]/value";
        public const string MaritalKey = PD + "/items[at0033]/value";
        public const string IdentifierKey = PD + "/details[at0001]/items[at0005][openEHR-DEMOGRAPHIC-CLUSTER.person_identifier.v1]/items[at0001]/value";
        public const string ContactKey = P + "/contacts[at0003.1]/addresses[at0030][openEHR-DEMOGRAPHIC-ADDRESS.electronic_communication.v1]/name/value";
        public const string ProviderKey = "[openEHR-DEMOGRAPHIC-ROLE.healthcare_provider_organisation.v1]/details[at0001]/items[at0010][openEHR-DEMOGRAPHIC-CLUSTER.provider_identifier.v1]/items[at0001]/value";

        public const string DefaultDomain = "dalvario";

        public static void Map()
        {
            Router.Map("POST", Base + "personRelationships", SaveRelationship);
            Router.Map("GET", Base + "personRelationships/search/findByPersonAndRelationshipType", FindRelationships);
            Router.Map("POST", Base + "personRelationships/delete/{id}", DeleteRelationship);
            Router.Map("GET", Base + "personalDocuments/search/findByPersonUuid", FindDocuments);
            Router.Map("GET", Base + "personalContacts/search/findByPersonUuid", FindContacts);
            Router.Map("GET", Base + "personalContacts/search/findByPersonUuidAndContactType", FindContacts);
            Router.Map("GET", Base + "people/{uuid}", Person);
            Router.Map("GET", Base + "peopleGroups/search/findByDocument", GroupByDocument);
            Router.Map("GET", Base + "peopleGroups/{uuid}", Group);
        }

        // ---- people (parties) ----

        public static JObject Party(string uuid) => uuid == null ? null : Store.Table("parties")[uuid] as JObject;

        public static JObject NewParty(string domain, string uuid = null)
        {
            var party = new JObject
            {
                ["uuid"] = uuid ?? Store.NewId(),
                ["id"] = Store.Next("party"),
                ["domain"] = domain ?? DefaultDomain,
                ["namespace"] = (string)PeopleGroup(domain ?? DefaultDomain)["uuid"],
                ["data"] = new JObject(),
                ["ids"] = new JObject(),
                ["contacts"] = new JObject()
            };
            Store.Table("parties")[(string)party["uuid"]] = party;
            return party;
        }

        /// <summary>The domain named by the provider-organisation key ({"name":..,"domain":..}), or null.</summary>
        public static string DomainOf(JObject body)
        {
            var value = ParseObject((string)body[ProviderKey]);
            var domain = (string)value?["domain"] ?? (string)value?["name"];
            return string.IsNullOrEmpty(domain) ? null : domain;
        }

        /// <summary>Takes the keys of a party body; the identifier and contact keys are JSON texts merged part by part.</summary>
        public static void Merge(JObject party, JObject body)
        {
            foreach (var property in body.Properties())
            {
                var text = property.Value.Type == JTokenType.String ? (string)property.Value : null;
                if (property.Name == IdentifierKey || property.Name == ContactKey)
                {
                    var parts = ParseObject(text);
                    if (parts == null)
                        continue;
                    var target = (JObject)party[property.Name == IdentifierKey ? "ids" : "contacts"];
                    foreach (var part in parts.Properties())
                        if (!string.IsNullOrWhiteSpace((string)part.Value))
                            target[part.Name] = ((string)part.Value).Trim();
                }
                else if (text == null || text.Length > 0)
                {
                    ((JObject)party["data"])[property.Name] = property.Value;
                }
            }
        }

        public static JObject ParseObject(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return null;
            try
            {
                return JToken.Parse(text) as JObject;
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public static string Data(JObject party, string key) => (string)party?["data"]?[key];

        /// <summary>M, F or O from the openEHR sex code.</summary>
        public static string Gender(JObject party)
        {
            switch (Data(party, SexKey))
            {
                case "at0310": return "M";
                case "at0311": return "F";
                case null: return null;
                default: return "O";
            }
        }

        /// <summary>The birth date as yyyy-MM-dd (the app sends yyyy-MM-dd or a short date such as 31/01/2015).</summary>
        public static string BirthDate(JObject party) => NormalDate(Data(party, BirthKey));

        public static string NormalDate(string text)
        {
            if (string.IsNullOrEmpty(text))
                return null;
            var forms = new[] { "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss", "dd/MM/yyyy", "d/M/yyyy", "M/d/yyyy", "dd/MM/yyyy HH:mm:ss" };
            return DateTime.TryParseExact(text.Trim(), forms, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date)
                ? date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)
                : text;
        }

        public static string Email(JObject party) => (string)party?["contacts"]?["at0024"];

        public static string Phone(JObject party) => (string)party?["contacts"]?["at0022"] ?? (string)party?["contacts"]?["at0021"];

        public static string ImageUri(JObject party) => (string)party?["ids"]?["IMAGEURI"];

        /// <summary>A person as {name:{value}, nameSocial:{value}, birthDate:{value}, gender:{idAlternative}, race}.</summary>
        private static Reply Person(Call call)
        {
            var party = Party(call["uuid"]);
            if (party == null)
                return Reply.Error(404, "person not found: " + call["uuid"]);
            var gender = Gender(party);
            return Reply.Json(200, new JObject
            {
                ["resourceId"] = party["id"],
                ["id"] = party["id"],
                ["uuid"] = party["uuid"],
                ["idDomainAlternative"] = party["domain"],
                ["name"] = new JObject { ["value"] = Data(party, NameKey) },
                ["nameSocial"] = new JObject { ["value"] = Data(party, SocialNameKey) },
                ["birthDate"] = new JObject { ["value"] = BirthDate(party) },
                ["gender"] = new JObject
                {
                    ["idAlternative"] = gender,
                    ["name"] = gender == "M" ? "Masculino" : gender == "F" ? "Feminino" : gender == null ? null : "Outro",
                    ["idDomainAlternative"] = party["domain"]
                },
                ["race"] = Data(party, EthnicityKey)
            });
        }

        // ---- people groups ----

        private static Reply GroupByDocument(Call call)
        {
            var document = call.Query("document");
            if (string.IsNullOrEmpty(document))
                return Reply.Error(400, "document missing");
            var group = (JObject)PeopleGroup(document).DeepClone();
            group.Remove("name");
            group.Remove("businessName");
            return Reply.Json(200, group);
        }

        /// <summary>A people group by uuid, in the typed-array form ["class", {...}] that its reader expects.</summary>
        private static Reply Group(Call call)
        {
            var group = Store.Table("peopleGroups").Properties().Select(p => (JObject)p.Value).FirstOrDefault(g => (string)g["uuid"] == call["uuid"]);
            if (group == null)
                return Reply.Error(404, "people group not found: " + call["uuid"]);
            var typed = (JObject)group.DeepClone();
            typed["businessName"] = new JArray("CryptAttribute", new JObject { ["value"] = group["idDomainAlternative"] });
            return Reply.Json(200, new JArray("PeopleGroup", typed));
        }

        /// <summary>One people group per domain (the composition namespace of that domain's people).</summary>
        public static JObject PeopleGroup(string domain)
        {
            var groups = Store.Table("peopleGroups");
            if (!(groups[domain] is JObject group))
            {
                group = new JObject
                {
                    ["resourceId"] = Store.Next("peopleGroup"),
                    ["uuid"] = Store.NewId(),
                    ["idDomainAlternative"] = domain,
                    ["registrantId"] = Store.NewId(),
                    ["appliance"] = "guardian.example",
                    ["applicationRegisterId"] = "mpi",
                    ["accessTokenKey"] = Guid.Empty.ToString(),
                    ["type"] = "DOMAIN"
                };
                group["id"] = group["resourceId"];
                group["versionNumber"] = 1;
                group["name"] = new JArray(new JObject { ["value"] = domain, ["attribute"] = "name" });
                group["businessName"] = new JArray(new JObject { ["value"] = domain, ["attribute"] = "businessName" });
                groups[domain] = group;
            }
            return group;
        }

        // ---- relationships ----

        private static Reply SaveRelationship(Call call)
        {
            var body = call.Json();
            var person = (string)body?["uuidPerson"];
            var related = (string)body?["uuidRelatedPerson"];
            var type = (string)body?["relationshipType"];
            if (string.IsNullOrEmpty(person) || string.IsNullOrEmpty(related) || string.IsNullOrEmpty(type))
                return Reply.Error(400, "uuidPerson, uuidRelatedPerson and relationshipType are required");
            if (Party(related) == null)
                return Reply.Error(404, "person not found: " + related);

            var list = Store.List("relationships");
            var relation = list.Cast<JObject>().FirstOrDefault(r => (string)r["uuidPerson"] == person && (string)r["uuidRelatedPerson"] == related && (string)r["relationshipType"] == type);
            if (relation == null)
            {
                relation = new JObject
                {
                    ["id"] = Store.Next("relationship"),
                    ["uuid"] = Store.NewId(),
                    ["uuidPerson"] = person,
                    ["uuidRelatedPerson"] = related,
                    ["relationshipType"] = type,
                    ["idDomainAlternative"] = (string)body["idDomainAlternative"] ?? DefaultDomain
                };
                list.Add(relation);
            }
            return Reply.Json(201, View(relation));
        }

        /// <summary>The relationship as the app reads it, with the related person's name, sex and birth date.</summary>
        public static JObject View(JObject relation)
        {
            var type = (string)relation["relationshipType"];
            var related = Party((string)relation["uuidRelatedPerson"]);
            return new JObject
            {
                ["id"] = relation["id"],
                ["uuid"] = relation["uuid"],
                ["uuidPerson"] = relation["uuidPerson"],
                ["uuidtRelatedPerson"] = relation["uuidRelatedPerson"],
                ["relatedPersonName"] = Data(related, NameKey),
                ["relatedPersonGender"] = Gender(related),
                ["relatedPersonBirthDate"] = BirthDate(related),
                ["relatedPersonStatusMarital"] = Data(related, MaritalKey),
                ["relationshipTypeName"] = type == "RESPONSIBLE" ? "Responsável" : type == "PERSONNOTIFYINEMERGENCY" ? "Pessoa a notificar em emergência" : type,
                ["relationshipTypeIdAlternative"] = type,
                ["uuidRelationshipType"] = RelationshipTypeUuid(type),
                ["idDomainAlternative"] = relation["idDomainAlternative"]
            };
        }

        private static string RelationshipTypeUuid(string type)
        {
            var types = Store.Table("relationshipTypes");
            if (types[type] == null)
                types[type] = Store.NewId();
            return (string)types[type];
        }

        /// <summary>Relationships of a person by type, sorted (sort=id, direction) and paged.</summary>
        public static JArray Relationships(string person, string type, string sort, string direction, int page, int size)
        {
            var found = Store.List("relationships").Cast<JObject>()
                .Where(r => (string)r["uuidPerson"] == person && (string.IsNullOrEmpty(type) || (string)r["relationshipType"] == type))
                .OrderBy(r => (int)r["id"]).ToList();
            if (string.Equals(direction, "desc", StringComparison.OrdinalIgnoreCase))
                found.Reverse();
            return new JArray(found.Skip(page * size).Take(size).Select(View));
        }

        private static Reply FindRelationships(Call call)
        {
            int page = int.TryParse(call.Query("page"), out var p) ? p : 0;
            int size = int.TryParse(call.Query("size"), out var s) && s > 0 ? s : 20;
            var items = Relationships(call.Query("uuidPerson"), call.Query("relationshipType"), call.Query("sort"), call.Query("direction"), page, size);
            if (call.Query("format") == "json-simple")
                return Reply.Json(200, items);
            return Reply.Json(200, Pagination(items, Store.List("relationships").Count(r => (string)r["uuidPerson"] == call.Query("uuidPerson")), size));
        }

        private static Reply DeleteRelationship(Call call)
        {
            var relation = Store.List("relationships").FirstOrDefault(r => (string)r["id"] == call["id"] || (string)r["uuid"] == call["id"]);
            if (relation == null)
                return Reply.Error(404, "relationship not found: " + call["id"]);
            relation.Remove();
            return Reply.Json(200, new JObject { ["id"] = call["id"], ["action"] = "DELETE" });
        }

        // ---- documents and contacts ----

        private static Reply FindDocuments(Call call)
        {
            var party = Party(call.Query("uuid"));
            var items = new JArray();
            var image = ImageUri(party);
            if (image != null)
                items.Add(new JObject
                {
                    ["uuid"] = party["uuid"],
                    ["personalDocumentIdAlternative"] = "IMAGEURI",
                    ["number"] = External.Rebase(call, image)
                });
            return Reply.Json(200, Pagination(items, items.Count, 20));
        }

        /// <summary>The person's e-mail (EMAILPESSOAL) and phone (CELULARPESSOAL); contactType narrows to one kind.</summary>
        public static JArray Contacts(JObject party, string contactType)
        {
            var items = new JArray();
            if (Email(party) != null)
                items.Add(new JObject { ["id"] = 1, ["contactTypeIdAlternative"] = "EMAILPESSOAL", ["contactTypeName"] = "E-mail pessoal", ["value"] = Email(party) });
            if (Phone(party) != null)
                items.Add(new JObject { ["id"] = 2, ["contactTypeIdAlternative"] = "CELULARPESSOAL", ["contactTypeName"] = "Celular pessoal", ["value"] = Phone(party) });
            return string.IsNullOrEmpty(contactType) ? items : new JArray(items.Where(i => (string)i["contactTypeIdAlternative"] == contactType));
        }

        private static Reply FindContacts(Call call)
        {
            var party = Party(call.Query("uuid"));
            if (party == null)
                return Reply.Error(404, "person not found: " + call.Query("uuid"));
            var items = Contacts(party, call.Query("contactTypeIdAlternative") ?? call.Query("contactType"));
            return Reply.Json(200, Pagination(items, items.Count, 20));
        }

        public static JObject Pagination(JArray items, int total, int size) => new JObject
        {
            ["items"] = items,
            ["total_count"] = total,
            ["incomplete_results"] = false,
            ["total_pages"] = Math.Max(1, (total + size - 1) / size)
        };
    }
}
