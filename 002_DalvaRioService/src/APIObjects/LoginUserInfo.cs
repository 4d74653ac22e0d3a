/*
 * Describes the signed-in user as a flat set of properties with no JsonProperty attributes, so
 * JSON keys follow the property names and naming settings.
 */
using System;
using System.Collections.Generic;

namespace DalvaRio.Service.APIObjects
{
    public class LoginUserInfo
    {
        public string Username { get; set; }
        public string Name { get; set; }
        public string Uuid { get; set; }
        public string Image { get; set; }
        public string ImageProfile { get; set; }
        public string Id { get; set; }
        public string DomainUsed { get; set; }
        public string RoleUsed { get; set; }
        public string RegistrantId { get; set; }
        public List<Domain> DomainList { get; set; }
        public List<Role> RoleList { get; set; }
        /// <summary>
        /// Nullable, so a missing or null activation date stays null instead of DateTime.MinValue.
        /// </summary>
        public DateTime? ActivationDate { get; set; }
        public string NameReduced { get; set; }
        public string SsoId { get; set; }
        public string SsoSource { get; set; }
        public string ImgProfileUrl { get; set; }
        public string Gender { get; set; }
        public string FileName { get; set; }
        public string UuidPerson { get; set; }
        /// <summary>
        /// Typed as object, so any JSON shape is kept loosely typed and callers must check it.
        /// </summary>
        public object MapOptionPermissionsAccess { get; set; }
    }
}
