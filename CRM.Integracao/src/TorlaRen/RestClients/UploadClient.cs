/*
 * Uploads to the REST service as multipart form data: PostZip streams a local file and PostTxt
 * sends text content with a name. Neither method returns data. A non-success response ends in an
 * exception instead of a null result.
 */
using CRM.Integracao.TorlaRen.Models;
using CRM.Integracao.TorlaRen.RestClients.Interfaces;
using System;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace CRM.Integracao.TorlaRen.RestClients
{
    public class UploadClient : BaseClient<UploadDc>, IUploadClient
    {
        public UploadClient(HttpClient client = null) : base(client)
        {
        }

        /// <summary>
        /// FileMode.Open throws if path does not exist, and that happens before any request is
        /// sent.
        /// </summary>
        public async Task PostZip(string path)
        {
            // The boundary comes from the local time in invariant-culture format, so calls made in
            // the same second share it; the usings dispose the content and the file stream once
            // the post completes.
            using (var content = new MultipartFormDataContent("Upload----" + DateTime.Now.ToString(CultureInfo.InvariantCulture)))
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                // The file goes in as the part procUp, with stream.Name as its file name.
                content.Add(new StreamContent(stream), "procUp", stream.Name);

                var response = await Client.PostAsync("/api/uploadDC", content);
                // A failed upload surfaces to the caller as an exception.
                VerifyStatus(response.StatusCode);
                response.EnsureSuccessStatusCode();
            }
        }

        public async Task PostTxt(string txtContent, string path)
        {
            using (var content = new MultipartFormDataContent("Upload----" + DateTime.Now.ToString(CultureInfo.InvariantCulture)))
            {
                // Only text is sent: path becomes the fileName field, and no local file is opened.
                content.Add(new StringContent(txtContent), "fileContent");
                content.Add(new StringContent(path), "fileName");

                var response = await Client.PostAsync("/api/uploadFileProc", content);
                // The result of VerifyStatus is ignored here; EnsureSuccessStatusCode throws
                // HttpRequestException on any non-2xx status.
                VerifyStatus(response.StatusCode);
                response.EnsureSuccessStatusCode();
            }

        }
    }
}
