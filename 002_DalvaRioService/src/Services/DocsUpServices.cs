using System.Threading.Tasks;
using DalvaRio.Service.APIObjects;
using DalvaRio.Service.APIRequest;
using DalvaRio.Service.APIResponseBase;

namespace DalvaRio.Service.Services
{
    public static class DocsUpServices
    {
        /// <summary>
        /// Stores a document (exam, recipe, report...) in DocsUp. It is the same guardian upload
        /// as ClinicalServices.UploadAttachment: 201 gives Response.Url (urlCwGED), anything else
        /// gives Error.
        /// </summary>
        public static Task<AttachmentUploadResponse> DocsUpUploadAsync(byte[] file, AttachmentRequest request, AccessTokenInfo token, LoginUserInfo user)
        {
            return ClinicalServices.UploadAttachment(file, request, token, user);
        }
    }
}
