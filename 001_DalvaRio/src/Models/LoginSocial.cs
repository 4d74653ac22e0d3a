/*
 * Social-login token data: SSO id and source, access and refresh tokens, and expiry time.
 */
using System;

namespace DalvaRio.Models
{
    public class LoginSocial
    {
        public string SsoId { get; set; }
        public string SsoSource { get; set; }
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public DateTime ExpireTime { get; set; }
    }
}
