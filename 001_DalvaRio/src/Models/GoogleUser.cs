/*
 * User profile and token data: name, email, picture URI, SSO id and source, access and refresh
 * tokens, and their expiry time.
 */
using System;

namespace DalvaRio.Models
{
    public class GoogleUser
    {
        public string Name { get; set; }
        public string Email { get; set; }
        public Uri Picture { get; set; }
        public string SsoId { get; set; }
        public string SsoSource { get; set; }
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public DateTime ExpireTime { get; set; }
    }
}
