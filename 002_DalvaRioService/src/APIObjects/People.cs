/*
 * Maps a person record from JSON, binding each property of People except PersonalContact to an
 * explicit key. Contact and document data arrive as ContactList and DocumentList entries, each
 * with a Value list of ContactListValue or DocumentListValue items. BirthDay is a separate struct
 * that holds either a number or a string, depending on which implicit conversion built it.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace DalvaRio.Service.APIObjects
{
    public class People
    {
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("email")]
        public string Email { get; set; }
        [JsonProperty("emailComercial")]
        public string EmailComercial { get; set; }
        /// <summary>
        /// Nullable DateTime: a missing or null birthDay leaves null, while text that cannot be
        /// read as a date makes deserialization fail.
        /// </summary>
        [JsonProperty("birthDay")]
        public DateTime? BirthDay { get; set; }
        [JsonProperty("gender")]
        public string Gender { get; set; }
        [JsonProperty("country")]
        public string Country { get; set; }
        [JsonProperty("countryCodeArea")]
        public string CountryCodeArea { get; set; }
        [JsonProperty("local")]
        public string Local { get; set; }
        [JsonProperty("number")]
        public string Number { get; set; }
        [JsonProperty("username")]
        public string Username { get; set; }
        [JsonProperty("nameSocial")]
        public string NameSocial { get; set; }
        /// <summary>
        /// The C# name Ethnicity reads the JSON key race, so a search for race finds the binding
        /// only here.
        /// </summary>
        [JsonProperty("race")]
        public string Ethnicity { get; set; }
        /// <summary>
        /// Guid is a non-nullable value type: a missing uuid leaves Guid.Empty, while an explicit
        /// null or a non-GUID string makes Json.NET throw. UuidPerson below behaves the same.
        /// </summary>
        [JsonProperty("uuid")]
        public Guid Uuid { get; set; }
        /// <summary>
        /// Typed as object, like many members below, so any JSON shape is accepted and kept loosely
        /// typed; callers must check its runtime type before use.
        /// </summary>
        [JsonProperty("image")]
        public object Image { get; set; }
        [JsonProperty("imageProfile")]
        public Uri ImageProfile { get; set; }
        /// <summary>
        /// long, so a missing id reads as 0.
        /// </summary>
        [JsonProperty("id")]
        public long Id { get; set; }
        [JsonProperty("domainUsed")]
        public string DomainUsed { get; set; }
        [JsonProperty("roleUsed")]
        public object RoleUsed { get; set; }
        [JsonProperty("registrantId")]
        public object RegistrantId { get; set; }
        [JsonProperty("password")]
        public object Password { get; set; }
        [JsonProperty("permissions")]
        public object Permissions { get; set; }
        [JsonProperty("roleList")]
        public object RoleList { get; set; }
        [JsonProperty("mapOptionPermissionsAccess")]
        public object MapOptionPermissionsAccess { get; set; }
        [JsonProperty("domainList")]
        public object DomainList { get; set; }
        [JsonProperty("docsIDList")]
        public object DocsIdList { get; set; }
        [JsonProperty("lastAccess")]
        public object LastAccess { get; set; }
        [JsonProperty("amountAccess")]
        public object AmountAccess { get; set; }
        [JsonProperty("lastTryAccess")]
        public object LastTryAccess { get; set; }
        [JsonProperty("amountDeniedAccess")]
        public object AmountDeniedAccess { get; set; }
        [JsonProperty("lockDate")]
        public object LockDate { get; set; }
        [JsonProperty("lockCause")]
        public object LockCause { get; set; }
        [JsonProperty("validityInitial")]
        public object ValidityInitial { get; set; }
        [JsonProperty("validityFinal")]
        public object ValidityFinal { get; set; }
        [JsonProperty("requestPasswordOnFirstAccess")]
        public object RequestPasswordOnFirstAccess { get; set; }
        [JsonProperty("passwordExpiration")]
        public object PasswordExpiration { get; set; }
        [JsonProperty("telefoneResidencial")]
        public string TelefoneResidencial { get; set; }
        [JsonProperty("telefoneComercial")]
        public string TelefoneComercial { get; set; }
        [JsonProperty("celularPessoal")]
        public string CelularPessoal { get; set; }
        [JsonProperty("celularComercial")]
        public string CelularComercial { get; set; }
        [JsonProperty("facebook")]
        public string Facebook { get; set; }
        [JsonProperty("skype")]
        public string Skype { get; set; }
        [JsonProperty("cpf")]
        public string Cpf { get; set; }
        [JsonProperty("cns")]
        public string Cns { get; set; }
        /// <summary>
        /// Each entry groups contact values under a name, with a text form in ValueText.
        /// </summary>
        [JsonProperty("contactList")]
        public List<ContactList> ContactList { get; set; }
        [JsonProperty("documentsList")]
        public List<DocumentList> DocumentsList { get; set; }
        [JsonProperty("nameReduced")]
        public string NameReduced { get; set; }
        [JsonProperty("ssoId")]
        public object SsoId { get; set; }
        [JsonProperty("ssoSource")]
        public object SsoSource { get; set; }
        [JsonProperty("imgProfileUrl")]
        public string ImgProfileUrl { get; set; }
        [JsonProperty("uuidPerson")]
        public Guid UuidPerson { get; set; }
        /// <summary>
        /// Unlike every other member here, PersonalContact has no JsonProperty attribute, so its
        /// key follows the property name and the naming settings.
        /// </summary>
        public PersonalContact PersonalContact { get; set; }
    }

    /// <summary>
    /// Holds one of two forms. Converting from a long fills Integer and leaves String null, and
    /// converting from a string fills String and leaves Integer null; for example, BirthDay b = 42L
    /// gives Integer 42 and String null.
    /// </summary>
    public struct BirthDay
    {
        public long? Integer;
        public string String;

        public static implicit operator BirthDay(long Integer)
        {
            return new BirthDay { Integer = Integer };
        }

        public static implicit operator BirthDay(string String)
        {
            return new BirthDay { String = String };
        }
    }


    public class ContactList
    {
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("value")]
        public List<ContactListValue> Value { get; set; }
        [JsonProperty("valueText")]
        public string ValueText { get; set; }
    }

    public class ContactListValue
    {
        [JsonProperty("valorComplementar")]
        public string ValorComplementar { get; set; }
        /// <summary>
        /// Keys with a dot, such as tipoContato.nome, are matched as one literal name; Json.NET
        /// does not read them as a path into a nested tipoContato object.
        /// </summary>
        [JsonProperty("tipoContato.nome")]
        public string TipoContatoNome { get; set; }
        [JsonProperty("nomeTipoContato")]
        public string NomeTipoContato { get; set; }
        /// <summary>
        /// Numeric, so an absent value reads as 0.
        /// </summary>
        [JsonProperty("usarParaAutenticar")]
        public long UsarParaAutenticar { get; set; }
        [JsonProperty("valor")]
        public string Valor { get; set; }
        [JsonProperty("tipoContato.nomeAbreviado")]
        public string TipoContatoNomeAbreviado { get; set; }
        [JsonProperty("tipoContato.idAlternativo")]
        public string TipoContatoIdAlternativo { get; set; }
        [JsonProperty("uuid")]
        public Guid Uuid { get; set; }
    }

    /// <summary>
    /// Value uses DocumentListValue, so the PersonalDocument keys are read.
    /// </summary>
    public class DocumentList
    {
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("value")]
        public List<DocumentListValue> Value { get; set; }
        [JsonProperty("valueText")]
        public string ValueText { get; set; }
    }

    public class DocumentListValue
    {
        /// <summary>
        /// The PersonalDocument keys are literal dotted names, matched whole like the tipoContato
        /// keys in ContactListValue.
        /// </summary>
        [JsonProperty("PersonalDocument.sigla")]
        public string PersonalDocumentSigla { get; set; }
        /// <summary>
        /// object here but string in ContactListValue, so document entries accept any JSON shape
        /// for this value.
        /// </summary>
        [JsonProperty("valorComplementar")]
        public object ValorComplementar { get; set; }
        [JsonProperty("nomeTipoContato")]
        public string NomeTipoContato { get; set; }
        [JsonProperty("PersonalDocument.idAlternativo")]
        public string PersonalDocumentIdAlternativo { get; set; }
        [JsonProperty("usarParaAutenticar")]
        public long UsarParaAutenticar { get; set; }
        [JsonProperty("valor")]
        public string Valor { get; set; }
        [JsonProperty("uuid")]
        public Guid Uuid { get; set; }
        [JsonProperty("PersonalDocument.nome")]
        public string PersonalDocumentNome { get; set; }
    }
}
