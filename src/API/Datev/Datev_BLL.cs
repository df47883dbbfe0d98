/*
 * Calls of the online accounting service that the upload window makes: the sign-in (OpenID Connect
 * with the system browser and a loopback redirect), the client with its services, the document
 * types, the receipt upload, the EXTF file import and the import job. Every call after the sign-in
 * goes through the HttpClient the window builds from the login (bearer and client-id headers);
 * the client in the addresses is "<Berater>-<Mandant>". A reply that is not a success throws, with
 * the reply's text as the message.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DatevAccountingClientApp.API.Accounting;
using DatevAccountingClientApp.API.AccountingDocuments;
using DatevAccountingClientApp.API.AccountingExtfFiles;
using IdentityModel.Client;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Browser;
using Newtonsoft.Json;

namespace SelteFen.API.Datev
{
    public class Datev_BLL
    {
        /// <summary>
        /// The program's registration at the service; placeholders until the registration is entered.
        /// </summary>
        public static string ClientId = "";
        public static string ClientSecret = "";
        public static string Authority = "https://login.datev.de/openid";

        private const string Scopes = "openid profile email accounting:documents accounting:clients:read datev:accounting:extf-files-import";
        private const int RedirectPort = 58455;
        private const string ClientsUrl = "https://accounting-clients.api.datev.de/platform/v2/clients/";
        private const string DocumentsUrl = "https://accounting-documents.api.datev.de/platform/v2/clients/";
        private const string ExtfFilesUrl = "https://accounting-extf-files.api.datev.de/platform/v3/clients/";

        private readonly string _clientPath;

        public Datev_BLL(string pBerater, string pMandant)
        {
            _clientPath = $"{pBerater?.Trim()}-{pMandant?.Trim()}";
        }

        /// <summary>
        /// Opens the sign-in page in the default browser and waits for its redirect to the local
        /// port. The result carries the tokens and the handler that renews the access token.
        /// </summary>
        public async Task<LoginResult> AuthenticateAsync()
        {
            var vOptions = new OidcClientOptions
            {
                Authority = Authority,
                ClientId = ClientId,
                ClientSecret = ClientSecret,
                Scope = Scopes,
                RedirectUri = $"http://localhost:{RedirectPort}/redirect/",
                Browser = new SystemBrowser(RedirectPort),
                Policy = new Policy { Discovery = new DiscoveryPolicy { ValidateEndpoints = false, ValidateIssuerName = false } },
                RefreshTokenInnerHttpHandler = new HttpClientHandler()
            };

            return await new OidcClient(vOptions).LoginAsync(new LoginRequest());
        }

        public async Task<Client> GetClientAsync(HttpClient pHttpClient)
        {
            return await GetAsync<Client>(pHttpClient, ClientsUrl + _clientPath, CancellationToken.None);
        }

        public async Task<ICollection<DocumentType>> GetDokumentTypes(HttpClient pHttpClient)
        {
            return await GetAsync<List<DocumentType>>(pHttpClient, DocumentsUrl + _clientPath + "/document-types", CancellationToken.None);
        }

        /// <summary>
        /// Sends the file with its document type as a multipart form; the reply names the new
        /// document's ID.
        /// </summary>
        public async Task<DatevDocument> UploadDocumentAsync(HttpClient pHttpClient, string pPath, string pDocumentType, CancellationToken pToken)
        {
            using (var vContent = new MultipartFormDataContent())
            {
                var vFile = new ByteArrayContent(File.ReadAllBytes(pPath));
                vFile.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                vContent.Add(vFile, "file", Path.GetFileName(pPath));
                vContent.Add(new StringContent(JsonConvert.SerializeObject(new { document_type = pDocumentType }), Encoding.UTF8, "application/json"), "metadata");

                var vResponse = await pHttpClient.PostAsync(DocumentsUrl + _clientPath + "/documents", vContent, pToken);
                return await ReadAsync<DatevDocument>(vResponse);
            }
        }

        /// <summary>
        /// Sends the EXTF file as it is; the service answers 202 with the job's address in the
        /// Location header.
        /// </summary>
        public async Task<HttpResponseMessage> ImportExtfFileAsync(HttpClient pHttpClient, string pPath, CancellationToken pToken)
        {
            var vRequest = new HttpRequestMessage(HttpMethod.Post, ExtfFilesUrl + _clientPath + "/extf-files/import")
            {
                Content = new ByteArrayContent(File.ReadAllBytes(pPath))
            };
            vRequest.Content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            vRequest.Headers.Add("Filename", Path.GetFileName(pPath));

            var vResponse = await pHttpClient.SendAsync(vRequest, pToken);
            await EnsureSuccessAsync(vResponse);
            return vResponse;
        }

        public async Task<Job> GetJob(HttpClient pHttpClient, string pJobId, CancellationToken pToken)
        {
            return await GetAsync<Job>(pHttpClient, ExtfFilesUrl + _clientPath + "/extf-files/jobs/" + pJobId, pToken);
        }

        private static async Task<T> GetAsync<T>(HttpClient pHttpClient, string pUrl, CancellationToken pToken)
        {
            return await ReadAsync<T>(await pHttpClient.GetAsync(pUrl, pToken));
        }

        private static async Task<T> ReadAsync<T>(HttpResponseMessage pResponse)
        {
            await EnsureSuccessAsync(pResponse);
            return JsonConvert.DeserializeObject<T>(await pResponse.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// The message is the reply's text, or its reason phrase when the text is empty (404 gives
        /// "The specified resource was not found.").
        /// </summary>
        private static async Task EnsureSuccessAsync(HttpResponseMessage pResponse)
        {
            if (pResponse.IsSuccessStatusCode)
                return;

            var vText = pResponse.Content != null ? await pResponse.Content.ReadAsStringAsync() : null;
            if (string.IsNullOrWhiteSpace(vText))
                vText = pResponse.StatusCode == HttpStatusCode.NotFound ? "The specified resource was not found." : pResponse.ReasonPhrase;
            throw new HttpRequestException(vText);
        }

        /// <summary>
        /// Opens the sign-in address in the default browser and takes the redirect on a local
        /// listener.
        /// </summary>
        private class SystemBrowser : IBrowser
        {
            private readonly int _port;

            public SystemBrowser(int pPort)
            {
                _port = pPort;
            }

            public async Task<BrowserResult> InvokeAsync(BrowserOptions pOptions, CancellationToken pToken = default)
            {
                using (var vListener = new HttpListener())
                {
                    vListener.Prefixes.Add($"http://localhost:{_port}/");
                    vListener.Start();
                    Process.Start(new ProcessStartInfo(pOptions.StartUrl) { UseShellExecute = true });

                    var vContextTask = vListener.GetContextAsync();
                    var vDone = await Task.WhenAny(vContextTask, Task.Delay(pOptions.Timeout, pToken));
                    if (vDone != vContextTask)
                        return new BrowserResult { ResultType = BrowserResultType.Timeout };

                    var vContext = vContextTask.Result;
                    var vPage = Encoding.UTF8.GetBytes("<html><body>Die Anmeldung ist abgeschlossen. Sie können dieses Fenster schließen.</body></html>");
                    vContext.Response.ContentType = "text/html; charset=utf-8";
                    vContext.Response.OutputStream.Write(vPage, 0, vPage.Length);
                    vContext.Response.Close();

                    return new BrowserResult { ResultType = BrowserResultType.Success, Response = vContext.Request.Url.ToString() };
                }
            }
        }
    }

    /// <summary>
    /// The reply to a document upload; the window keeps its ID on the booking or document.
    /// </summary>
    public class DatevDocument
    {
        public string Id { get; set; }
    }
}
