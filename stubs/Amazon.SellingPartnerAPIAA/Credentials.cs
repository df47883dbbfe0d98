/*
 * Stand-in for Amazon.SellingPartnerAPIAA (the sign-in helper of the Selling Partner API), which
 * no registry serves. It holds the credentials the program sets, and LWAClient exchanges the
 * refresh token for an access token at the Login with Amazon endpoint (one form POST). Request
 * signing with the AWS keys is not rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json.Linq;

namespace Amazon.SellingPartnerAPIAA
{
    /// <summary>Login with Amazon: the application's client id and secret and the seller's refresh token.</summary>
    public class LWAAuthorizationCredentials
    {
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string RefreshToken { get; set; }
        public Uri Endpoint { get; set; }
    }

    /// <summary>The AWS access key of the application.</summary>
    public class AWSAuthenticationCredentials
    {
        public string AccessKeyId { get; set; }
        public string SecretKey { get; set; }
        public string Region { get; set; }
    }

    /// <summary>Named by the clients' configuration; no limit is set.</summary>
    public class RateLimitConfiguration
    {
    }

    public class LWAClient
    {
        private static readonly HttpClient Http = new HttpClient();

        public LWAClient(LWAAuthorizationCredentials pCredentials)
        {
            LWAAuthorizationCredentials = pCredentials;
        }

        public LWAAuthorizationCredentials LWAAuthorizationCredentials { get; }

        /// <summary>Exchanges the refresh token for an access token; a refused exchange throws with the endpoint's answer.</summary>
        public string GetAccessToken()
        {
            var vForm = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "grant_type", "refresh_token" },
                { "refresh_token", LWAAuthorizationCredentials.RefreshToken },
                { "client_id", LWAAuthorizationCredentials.ClientId },
                { "client_secret", LWAAuthorizationCredentials.ClientSecret }
            });
            using (var vResponse = Http.PostAsync(LWAAuthorizationCredentials.Endpoint, vForm).GetAwaiter().GetResult())
            {
                var vBody = vResponse.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                if (!vResponse.IsSuccessStatusCode)
                    throw new SystemException("Error getting LWA Access Token: " + (int)vResponse.StatusCode + " " + vBody);
                return (string)JObject.Parse(vBody)["access_token"];
            }
        }
    }
}
