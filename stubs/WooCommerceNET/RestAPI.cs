/*
 * Stand-in for WooCommerceNET (a WooCommerce REST client), which no registry serves. It is
 * compiled into the program's assembly (src/SelteFen.csproj includes this folder), because the
 * program declares two of its enums itself (APIVersion, RequestMethod in
 * src/ElRechnung/V6_1/SelteFen.cs). It makes the calls the program makes, for real: GET requests
 * to the shop's REST API (key and secret as basic authentication), with the program's request
 * and response filters, and JSON read with Newtonsoft.Json.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace WooCommerceNET
{
    public class RestAPI
    {
        private readonly string mUrl;
        private readonly string mKey;
        private readonly string mSecret;
        private readonly Action<HttpWebRequest> mRequestFilter;
        private readonly Action<HttpWebResponse> mResponseFilter;

        /// <summary>
        /// pUrl is the API root, e.g. https://shop.example/wp-json/wc/v3/. Key and secret go in the
        /// Authorization header, as the program asks (pAuthorizedHeader true); it sets no JSON filters.
        /// </summary>
        public RestAPI(string pUrl, string pKey, string pSecret, bool pAuthorizedHeader = true,
            Func<string, string> pJsonSerializeFilter = null, Func<string, string> pJsonDeserializeFilter = null,
            Action<HttpWebRequest> pRequestFilter = null, Action<HttpWebResponse> pResponseFilter = null)
        {
            mUrl = pUrl.EndsWith("/") ? pUrl : pUrl + "/";
            mKey = pKey;
            mSecret = pSecret;
            mRequestFilter = pRequestFilter;
            mResponseFilter = pResponseFilter;
        }

        /// <summary>Sends a GET request and gives the response body; an error status throws with the shop's message.</summary>
        public async Task<string> SendHttpClientRequest(string pEndpoint, Dictionary<string, string> pParameters = null)
        {
            var vQuery = pParameters ?? new Dictionary<string, string>();
            var vUrl = mUrl + pEndpoint + (vQuery.Count == 0 ? string.Empty
                : "?" + string.Join("&", vQuery.Select(vP => Uri.EscapeDataString(vP.Key) + "=" + Uri.EscapeDataString(vP.Value ?? string.Empty))));

            var vRequest = (HttpWebRequest)WebRequest.Create(vUrl);
            vRequest.Method = "GET";
            vRequest.Accept = "application/json";
            vRequest.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(mKey + ":" + mSecret));
            mRequestFilter?.Invoke(vRequest);

            try
            {
                using (var vResponse = (HttpWebResponse)await vRequest.GetResponseAsync().ConfigureAwait(false))
                {
                    mResponseFilter?.Invoke(vResponse);
                    return await ReadBody(vResponse).ConfigureAwait(false);
                }
            }
            catch (WebException vEx) when (vEx.Response is HttpWebResponse vErrorResponse)
            {
                using (vErrorResponse)
                    throw new Exception(await ReadBody(vErrorResponse).ConfigureAwait(false), vEx);
            }
        }

        private static async Task<string> ReadBody(HttpWebResponse pResponse)
        {
            using (var vReader = new StreamReader(pResponse.GetResponseStream() ?? Stream.Null, Encoding.UTF8))
                return await vReader.ReadToEndAsync().ConfigureAwait(false);
        }
    }
}

namespace WooCommerceNET.Base
{
    /// <summary>One collection endpoint of the API, such as orders or products.</summary>
    public class WCItem<T>
    {
        private readonly RestAPI mApi;
        private readonly string mEndpoint;

        public WCItem(RestAPI pApi, string pEndpoint)
        {
            mApi = pApi;
            mEndpoint = pEndpoint;
        }

        /// <summary>One page of the collection, filtered by the query parameters (page, per_page, after, email ...).</summary>
        public async Task<List<T>> GetAll(Dictionary<string, string> pParameters = null)
        {
            return JsonConvert.DeserializeObject<List<T>>(await mApi.SendHttpClientRequest(mEndpoint, pParameters).ConfigureAwait(false));
        }
    }

    /// <summary>A collection below one item of another, such as the variations of a product.</summary>
    public class WCSubItem<T>
    {
        private readonly RestAPI mApi;
        private readonly string mParentEndpoint;
        private readonly string mEndpoint;

        public WCSubItem(RestAPI pApi, string pParentEndpoint, string pEndpoint)
        {
            mApi = pApi;
            mParentEndpoint = pParentEndpoint;
            mEndpoint = pEndpoint;
        }

        public async Task<List<T>> GetAll(object pParentId, Dictionary<string, string> pParameters = null)
        {
            var vEndpoint = mParentEndpoint + "/" + pParentId + "/" + mEndpoint;
            return JsonConvert.DeserializeObject<List<T>>(await mApi.SendHttpClientRequest(vEndpoint, pParameters).ConfigureAwait(false));
        }
    }
}
