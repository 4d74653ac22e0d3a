using DalvaRio.Service.APIObjects;
using DalvaRio.Service.Infra;

namespace DalvaRio.Service.Helpers
{
    /// <summary>
    /// Keeps the logged session in DalvaRioApplication after a login or a token renewal.
    /// </summary>
    public static class UserHelper
    {
        /// <summary>
        /// The login token becomes the session token that every later call carries.
        /// </summary>
        public static void UpdateAccessTokenInfo(AccessTokenInfo token)
        {
            DalvaRioApplication.AccessTokenToLogin = token;
        }

        /// <summary>
        /// Copies the user the login answered into LoginUserInfo. The domain and role lists are not
        /// copied: the server sends them untyped.
        /// </summary>
        public static void UpdateUserLogged(LoginUser user)
        {
            DalvaRioApplication.LoginUserInfo = new LoginUserInfo
            {
                Username = user.Username,
                Name = user.Name,
                Uuid = user.Uuid,
                Image = user.Image,
                ImageProfile = user.ImageProfile,
                Id = user.Id,
                DomainUsed = user.DomainUsed,
                RoleUsed = user.RoleUsed,
                RegistrantId = user.RegistrantId,
                ActivationDate = user.ActivationDate,
                NameReduced = user.NameReduced,
                SsoId = user.SsoId,
                SsoSource = user.SsoSource,
                ImgProfileUrl = user.ImgProfileUrl,
                Gender = user.Gender,
                FileName = user.FileName,
                UuidPerson = user.UuidPerson,
                MapOptionPermissionsAccess = user.MapOptionPermissionsAccess
            };
        }
    }
}
