/*
 * Pulls document compositions from the clinical service and records each one not yet stored as an
 * AttachmentFile in the local database. When the document's name ends in an image extension, it
 * first downloads and saves a thumbnail. The last '/' segment of each document Uri is the identity
 * key: it is compared with the stored DocsUpHashValue entries to skip known documents, and it
 * names the thumbnail file as thumb_<key>. The remaining methods read, write, list and delete
 * files in one per-platform folder: a Library folder beside MyDocuments on iOS, and MyDocuments
 * itself on Android. SaveDocument, GetDocumentUriByName, GetByteArrayImageByName, DeleteImage and
 * GetListOfDocuments therefore all resolve to the same place, and on any other platform they touch
 * no file.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using DalvaRio.Service.Services;
using DalvaRio.Service.APIObjects;
using System.Linq;
using DalvaRio.Service.AsyncOff.Models;
using System.Threading;
using Xamarin.Forms;
using System.Net;
using Prism.Ioc;
using System.IO;
using System.Net.NetworkInformation;
using Newtonsoft.Json;
using DalvaRio.Service.Infra;

namespace DalvaRio.Utils
{
    public class Images
    {
        /// <summary>
        /// Entry point for a download. It fetches compositions for the template and result list,
        /// passing the fixed literal arguments as they stand, and hands the response to
        /// SaveInfoAsync only on HTTP 200; any other status ends the call with nothing saved.
        /// partySelf is forwarded unchanged and may be null.
        /// </summary>
        public async Task DownloadClinicalImagesAsync(string template, string resultList, string partySelf = null)
        {
            var result = await ClinicalServices.GetCompositionsWithUrls(template, DalvaRioApplication.SubjectNamespace, "20180101T000059,000-0300", "", "1", resultList, partySelf);

            await result.Content.ReadAsStringAsync();

            // IsSuccessStatusCode alone would also accept 201 or 204; the extra comparison narrows
            // it to 200 only.
            if (result.IsSuccessStatusCode && result.StatusCode == System.Net.HttpStatusCode.OK)
                await SaveInfoAsync(result, resultList, template);

        }

        /// <summary>
        /// Parses the response body as a JSON object and walks its items array. Only the two
        /// template ids below are handled; any other template returns without saving anything. Each
        /// item is processed inside its own try block, so a failure such as a missing Uri, content
        /// that won't deserialize, or a failed thumbnail download skips that one item and the loop
        /// carries on.
        /// </summary>
        public async Task SaveInfoAsync(HttpResponseMessage response, string resultList, string template)
        {
            // Identity keys of everything already stored. The list is filled once before the loop,
            // so it reflects only attachments saved before this call.
            List<string> ListOfFileHash = new List<string>();

            ListOfFileHash.Clear();

            foreach (AttachmentFile arquivo in await App.Database.GetAttachmentFileAsync())
            {
                ListOfFileHash.Add(arquivo.DocsUpHashValue);
            }

            JObject comps = JObject.Parse(await response.Content.ReadAsStringAsync());

            // First template: every item's content is deserialized as a SharedWithMe record.
            if (template == "f4188d9c-ea30-4647-b6f6-9ead7d07e4fe")
            {
                // If the body has no items token, this foreach throws outside any per-item try,
                // and the whole call fails instead of skipping an item.
                foreach (var comp in comps.SelectToken("items"))
                {
                    if (comp.SelectToken("content") != null)
                    {
                        try
                        {
                            StringFunctions stringFunctions = new StringFunctions();
                            Images images = new Images();
                            SharedWithMe shared = Newtonsoft.Json.JsonConvert.DeserializeObject<SharedWithMe>(comp.SelectToken("content").ToString());

                            // The last '/'-separated segment of Uri is the identity key; for
                            // example, a Uri ending in /files/abc123 yields abc123, and the item
                            // is skipped when that key is already stored.
                            if (!ListOfFileHash.Contains(shared.Uri.Split('/').LastOrDefault()))
                            {
                                // Thumbnails are fetched only when the name returned by
                                // ReturnDocumentNameWithAccents ends in jpg, jpeg, png or gif
                                // after lowercasing, so 'Foto.JPG' qualifies. A name with no dot
                                // yields the whole name as its last part and never matches.
                                if (images.ReturnDocumentNameWithAccents(shared.Alternate_Text).ToLower().Split('.').LastOrDefault() == "jpg" ||
                                    images.ReturnDocumentNameWithAccents(shared.Alternate_Text).ToLower().Split('.').LastOrDefault() == "jpeg" ||
                                    images.ReturnDocumentNameWithAccents(shared.Alternate_Text).ToLower().Split('.').LastOrDefault() == "png" ||
                                    images.ReturnDocumentNameWithAccents(shared.Alternate_Text).ToLower().Split('.').LastOrDefault() == "gif")
                                {
                                    // The thumbnail is requested by appending type=thumb and the
                                    // current access token key as query parameters to the document
                                    // Uri. The download is synchronous and holds this method until
                                    // it completes.
                                    Uri thumb = new Uri(shared.Uri + "?type=thumb&accessTokenKey=" + DalvaRioApplication.AccessTokenToLogin.AccessTokenKey);
                                    byte[] documentThumb;
                                    using (WebClient webClient = new WebClient())
                                    {
                                        documentThumb = webClient.DownloadData(thumb);
                                    }

                                    // Stored as thumb_<key> in the platform folder, so
                                    // GetDocumentUriByName can later find it under the same name.
                                    // SaveDocument catches its own write errors, so a failed write
                                    // still lets the attachment be saved.
                                    SaveDocument($"thumb_{shared.Uri.Split('/').LastOrDefault()}", documentThumb);
                                }

                                // FileName takes the part before the first dot of the returned
                                // name, runs it through StringFunctions.RemoveAll, and turns
                                // spaces into underscores. It then appends the lowercased text
                                // after the last dot of the raw Alternate_Text. IsPersisted is set
                                // true on every downloaded record.
                                AttachmentFile attachment = new AttachmentFile
                                {
                                    FileName = stringFunctions.RemoveAll(images.ReturnDocumentNameWithAccents(shared.Alternate_Text).Split('.').FirstOrDefault()).Replace(' ', '_') + "." + shared.Alternate_Text.Split('.').LastOrDefault().ToLower(),
                                    IsPersisted = true,
                                    ImageOriginDate = shared.Time,
                                    Description = shared.Value,
                                    DocsUpHashValue = shared.Uri.Split('/').LastOrDefault(),
                                    CompositionUuid = comp.SelectToken("compositionUuid").ToString(),
                                    Uri = shared.Uri,
                                };

                                // For the shared result list, the provider is looked up by the
                                // namespace of the first context participation; otherwise the
                                // ehrId comes from the composition and the type from the record.
                                if (resultList == "shared")
                                {
                                    string name = string.Empty;
                                    // The lookup has its own try block: if it fails, any of
                                    // ProviderName, FileType and EhrID not yet assigned stay
                                    // unset, but the attachment is still saved below.
                                    try
                                    {
                                        /// Get the name of the Health Professional                              
                                        var answer = await DalvaRio.Service.UserServices.GetPeopleGroup(shared.Context_Participations.FirstOrDefault().Namespace);
                                        var _obj = JArray.Parse(await answer.Content.ReadAsStringAsync());
                                        // Reads the second element of the returned array and,
                                        // inside it, the value of the second businessName entry; a
                                        // shorter array throws and lands in the local catch.
                                        name = ((JArray)_obj[1].SelectToken("businessName"))[1].SelectToken("value").ToString();
                                        // An empty name falls back to the fixed label
                                        // 'Compartilhado Comigo'.
                                        attachment.ProviderName = !string.IsNullOrEmpty(name) ? name : "Compartilhado Comigo";
                                        attachment.FileType = Enums.FileType.SharedWithMe.ToString();
                                        attachment.EhrID = DalvaRioApplication.EHRInfo.Id;

                                    }
                                    catch (Exception) { }
                                }
                                else
                                {
                                    attachment.EhrID = comp.SelectToken("ehrId").ToString();
                                    // A record without a Type is filed as Others.
                                    attachment.FileType = string.IsNullOrEmpty(shared.Type) ? Enums.FileType.Others.ToString() : shared.Type;
                                }

                                // Reached only when nothing above threw outside the lookup's own
                                // try, so a failed thumbnail download means no database record for
                                // this item.
                                await App.Database.SaveAttachmentFileAsync(attachment);
                            }

                        }
                        catch (Exception e) { }
                    }
                }
            }
            else if (template == "9264ff55-b36b-4bef-907b-d33526983f56")
            {

                // Second template: items whose content text mentions the openEHR multimedia
                // observation archetype are read as SharedWithMe, and all others as
                // ClincalImageReturn. Both paths apply the same dedup, thumbnail and naming steps
                // as the first template.
                foreach (var comp in comps.SelectToken("items"))
                {

                    AttachmentFile attachment;

                    if (comp.SelectToken("content") != null)
                    {
                        try
                        {
                            StringFunctions stringFunctions = new StringFunctions();
                            Images images = new Images();
                            // Taken before the content kind is decided so both paths share it; a
                            // missing ehrId token throws and skips the item.
                            string ehrID = comp.SelectToken("ehrId").ToString();


                            // The test is a substring search over the serialized content JSON, so
                            // the archetype id may appear anywhere in it, at any depth.
                            if (((JObject)comp.SelectToken("content")).ToString().Contains("openEHR-EHR-OBSERVATION.multimedia"))
                            {

                                SharedWithMe shared = Newtonsoft.Json.JsonConvert.DeserializeObject<SharedWithMe>(comp.SelectToken("content").ToString());

                                if (!ListOfFileHash.Contains(shared.Uri.Split('/').LastOrDefault()))
                                {

                                    if (images.ReturnDocumentNameWithAccents(shared.Alternate_Text).ToLower().Split('.').LastOrDefault() == "jpg" ||
                                        images.ReturnDocumentNameWithAccents(shared.Alternate_Text).ToLower().Split('.').LastOrDefault() == "jpeg" ||
                                        images.ReturnDocumentNameWithAccents(shared.Alternate_Text).ToLower().Split('.').LastOrDefault() == "png" ||
                                        images.ReturnDocumentNameWithAccents(shared.Alternate_Text).ToLower().Split('.').LastOrDefault() == "gif")
                                    {

                                        Uri thumb = new Uri(shared.Uri + "?type=thumb&accessTokenKey=" + DalvaRioApplication.AccessTokenToLogin.AccessTokenKey);
                                        byte[] documentThumb;
                                        using (WebClient webClient = new WebClient())
                                        {
                                            documentThumb = webClient.DownloadData(thumb);
                                        }

                                        SaveDocument($"thumb_{shared.Uri.Split('/').LastOrDefault()}", documentThumb);
                                    }

                                    // Unlike the shared path of the first template, EhrID and
                                    // FileType are always filled here, from the composition and
                                    // the record.
                                    attachment = new AttachmentFile
                                    {
                                        FileName = stringFunctions.RemoveAll(images.ReturnDocumentNameWithAccents(shared.Alternate_Text).Split('.').FirstOrDefault()).Replace(' ', '_') + "." + shared.Alternate_Text.Split('.').LastOrDefault().ToLower(),
                                        IsPersisted = true,
                                        ImageOriginDate = shared.Time,
                                        Description = shared.Value,
                                        EhrID = ehrID,
                                        DocsUpHashValue = shared.Uri.Split('/').LastOrDefault(),
                                        CompositionUuid = comp.SelectToken("compositionUuid").ToString(),
                                        Uri = shared.Uri,
                                        FileType = string.IsNullOrEmpty(shared.Type) ? Enums.FileType.Others.ToString() : shared.Type
                                    };

                                    await App.Database.SaveAttachmentFileAsync(attachment);
                                }

                            }
                            else
                            {

                                // Content without the multimedia archetype id is read as a
                                // clinical image record, whose Uri, Alternate_Text, Time, Value
                                // and Type feed the same attachment fields.
                                ClincalImageReturn clinical = Newtonsoft.Json.JsonConvert.DeserializeObject<ClincalImageReturn>(comp.SelectToken("content").ToString());

                                /// defines which clinical image is not in the database
                                if (!ListOfFileHash.Contains(clinical.Uri.Split('/').LastOrDefault()))
                                {

                                    if (images.ReturnDocumentNameWithAccents(clinical.Alternate_Text).ToLower().Split('.').LastOrDefault() == "jpg" ||
                                        images.ReturnDocumentNameWithAccents(clinical.Alternate_Text).ToLower().Split('.').LastOrDefault() == "jpeg" ||
                                        images.ReturnDocumentNameWithAccents(clinical.Alternate_Text).ToLower().Split('.').LastOrDefault() == "png" ||
                                        images.ReturnDocumentNameWithAccents(clinical.Alternate_Text).ToLower().Split('.').LastOrDefault() == "gif")
                                    {
                                        Uri thumb = new Uri(clinical.Uri + "?type=thumb&accessTokenKey=" + DalvaRioApplication.AccessTokenToLogin.AccessTokenKey);
                                        byte[] documentThumb;
                                        using (WebClient webClient = new WebClient())
                                        {
                                            documentThumb = webClient.DownloadData(thumb);
                                        }

                                        SaveDocument($"thumb_{clinical.Uri.Split('/').LastOrDefault()}", documentThumb);
                                    }

                                    attachment = new AttachmentFile
                                    {
                                        FileName = stringFunctions.RemoveAll(images.ReturnDocumentNameWithAccents(clinical.Alternate_Text).Split('.').FirstOrDefault()).Replace(' ', '_') + "." + clinical.Alternate_Text.Split('.').LastOrDefault().ToLower(),
                                        FileType = string.IsNullOrEmpty(clinical.Type) ? Enums.FileType.Others.ToString() : clinical.Type,
                                        IsPersisted = true,
                                        ImageOriginDate = clinical.Time,
                                        Description = clinical.Value,
                                        EhrID = ehrID,
                                        DocsUpHashValue = clinical.Uri.Split('/').LastOrDefault(),
                                        CompositionUuid = comp.SelectToken("compositionUuid").ToString(),
                                        Uri = clinical.Uri
                                    };
                                    /// save the clinical image in the database                        
                                    await App.Database.SaveAttachmentFileAsync(attachment);
                                }
                            }


                        }
                        catch (Exception ex) { }
                    }
                }
            }

        }

        /// <summary>
        /// Save the Document Locally
        /// </summary>
        /// <param name="fileName">The name of the document with he extension</param>
        /// <param name="image">A byteArray of the document</param>
        /// <returns></returns>
        public string SaveDocument(string fileName, byte[] image)
        {
            // Stays null on platforms other than iOS and Android, and that null is what the caller
            // receives there.
            string filePath = null;

            try
            {
                switch (Device.RuntimePlatform)
                {
                    case ("iOS"):
                        // Uses this path on iOS
                        filePath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "..", "Library"), fileName);
                        // FileMode.Create overwrites an existing file of the same name, so saving
                        // a thumbnail twice keeps only the latest bytes.
                        using (var outStream = new FileStream(filePath, FileMode.Create))
                            outStream.Write(image, 0, image.Length);
                        break;
                    case ("Android"):
                        // Uses this path on Android
                        filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), fileName);
                        using (var outStream = new FileStream(filePath, FileMode.Create))
                            outStream.Write(image, 0, image.Length);
                        break;
                }
            }
            catch (Exception) { }

            // filePath is assigned before the write, so a failed write still returns the path even
            // though the file may not exist.
            return filePath;
        }

        /// <summary>
        /// Resolves the same per-platform path as SaveDocument, deletes the file, and returns the
        /// path, or null on other platforms. File.Delete does not throw when the file is absent, so
        /// deleting a missing name still returns its path; other IO errors are caught.
        /// </summary>
        public string DeleteImage(string fileName)
        {
            string filePath = null;

            try
            {
                switch (Device.RuntimePlatform)
                {
                    case ("iOS"):
                        // Uses this path on iOS
                        filePath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "..", "Library"), fileName);
                        File.Delete(filePath);
                        break;
                    case ("Android"):
                        // Uses this path on Android
                        filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), fileName);
                        File.Delete(filePath);
                        break;
                }
            }
            catch (Exception) { }

            return filePath;
        }

        /// <summary>
        /// Get the Uri of the document based on the name of that Document
        /// </summary>
        /// <param name="imageName"></param>
        public string GetDocumentUriByName(string imageName)
        {
            // Starts as an empty string rather than null, so callers on an unknown platform get an
            // empty string. The path is built whether or not the file exists.
            string _uri = "";

            try
            {
                switch (Device.RuntimePlatform)
                {
                    case ("iOS"):
                        _uri = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "..", "Library"), imageName);
                        break;
                    case ("Android"):
                        _uri = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), imageName);
                        break;
                }
            }
            catch (Exception) { }

            return _uri;
        }

        /// <summary>
        /// Get the Bytes of the Document based on the name of that Document
        /// </summary>
        /// <param name="imageName"></param>
        /// <returns></returns>
        public byte[] GetByteArrayImageByName(string imageName)
        {
            // Null when the platform is neither iOS nor Android, or when opening the file fails,
            // for example because no file of that name exists.
            byte[] returnedImage = null;

            try
            {
                switch (Device.RuntimePlatform)
                {
                    case ("iOS"):
                        // Copies the whole file into memory, so both streams are closed by the
                        // time the bytes are returned.
                        using (var fileStream = new FileStream(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "..", "Library"), imageName), FileMode.Open))
                            using (var memoryStream = new MemoryStream())
                            {
                                fileStream.CopyTo(memoryStream);
                                returnedImage = memoryStream.ToArray();
                            }
                        break;
                    case ("Android"):
                        using (var fileStream = new FileStream(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), imageName), FileMode.Open))
                            using (var memoryStream = new MemoryStream())
                            {
                                fileStream.CopyTo(memoryStream);
                                returnedImage = memoryStream.ToArray();
                            }
                        break;
                }
            }
            catch (Exception) { }

            return returnedImage;
        }

        /// <summary>
        /// Takes a full path, such as one returned by GetDocumentUriByName or SaveDocument, rather
        /// than a bare name. Both platform branches read it identically; the switch only keeps
        /// other platforms at null.
        /// </summary>
        public byte[] GetByteArrayDocumentByUri(string _uri)
        {
            byte[] returnedImage = null;

            try
            {
                switch (Device.RuntimePlatform)
                {
                    case ("iOS"):
                        using (var fileStream = new FileStream(_uri, FileMode.Open))
                            using (var memoryStream = new MemoryStream())
                            {
                                fileStream.CopyTo(memoryStream);
                                returnedImage = memoryStream.ToArray();
                            }
                        break;
                    case ("Android"):
                        using (var fileStream = new FileStream(_uri, FileMode.Open))
                            using (var memoryStream = new MemoryStream())
                            {
                                fileStream.CopyTo(memoryStream);
                                returnedImage = memoryStream.ToArray();
                            }
                        break;
                }
            }
            catch (Exception) { }

            return returnedImage;
        }

        /// <summary>
        /// Returns the text after the last '/' by reversing the string, cutting at the first '/' of
        /// the reversed copy and reversing back: 'docs/a/b.pdf' becomes 'fdp.b/a/scod', then
        /// 'fdp.b', then 'b.pdf'. Input without '/' comes back unchanged, a trailing '/' yields an
        /// empty string, and null input throws.
        /// </summary>
        public string ReturnDocumentName(string ImageUrl)
        {
            /// invert the string
            if (ImageUrl.Contains("/"))
            {
                char[] arr = ImageUrl.ToCharArray();
                Array.Reverse(arr);
                ImageUrl = new string(arr);
                ImageUrl = ImageUrl.Remove(ImageUrl.IndexOf('/'));
                char[] arr2 = ImageUrl.ToCharArray();
                Array.Reverse(arr2);
                ImageUrl = new string(arr2);
            }
            return ImageUrl;
        }

        /// <summary>
        /// Takes the text after the last '/' the same way, then drops every dot-separated part
        /// equal to the last one and joins the rest without dots: 'x/foto.final.jpg' gives
        /// 'fotofinal'. When the input has no '/', or no part survives, the text so far is returned
        /// as is, so 'foto.jpg' comes back with its extension. The extension checks in
        /// SaveInfoAsync read the last dot part of this result.
        /// </summary>
        public string ReturnDocumentNameWithAccents(string ImageUrl)
        {
            string name = string.Empty;

            /// invert the string 
            if (ImageUrl.Contains("/"))
            {
                char[] arr = ImageUrl.ToCharArray();
                Array.Reverse(arr);
                ImageUrl = new string(arr);
                ImageUrl = ImageUrl.Remove(ImageUrl.IndexOf('/'));
                char[] arr2 = ImageUrl.ToCharArray();
                Array.Reverse(arr2);
                ImageUrl = new string(arr2);

                foreach (var item in ImageUrl.Split('.'))
                {
                    if (item != ImageUrl.Split('.').LastOrDefault())
                    {
                        name += item;
                    }
                }

            }

            if (string.IsNullOrEmpty(name))
            {
                name = ImageUrl;
            }

            return name;
        }


        /// <summary>
        /// Only a StreamImageSource can be read; any other ImageSource fails the cast, and that or
        /// any stream error returns null. The default CancellationToken never cancels.
        /// </summary>
        public async Task<byte[]> ImageToByte(ImageSource imageSource)
        {
            try
            {
                var stream = await ((StreamImageSource)imageSource).Stream(new CancellationToken());
                return DalvaRio.Service.Helpers.StreamHelper.StreamToByte(stream);
            }
            catch (Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// Lists the full paths of every file directly in the per-platform folder, thumbnails
        /// included; returns null on other platforms or when listing fails.
        /// </summary>
        public string[] GetListOfDocuments()
        {
            string[] filePaths = null;

            try
            {
                switch (Device.RuntimePlatform)
                {
                    case ("iOS"):
                        // Uses this path on iOS
                        filePaths = Directory.GetFiles(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "..", "Library") + "/");
                        break;
                    case ("Android"):
                        // Uses this path on Android
                        filePaths = Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/");
                        break;
                }
            }
            catch (Exception) { }

            return filePaths;
        }
    }
}
