/*
 * The rest of the program's Selling Partner API clients, beside their enums, delegates and
 * interfaces in SelteFen.cs: for the finance, order and token clients the configuration, the
 * API classes with their builders and the model classes the import reads. Each call is sent for
 * real: JSON over HTTPS to Configuration.BasePath, signed in with the x-amz-access-token header
 * (the token the caller set, else one exchanged with the Login with Amazon credentials). An
 * error answer throws an HttpRequestException whose message holds the service's error body, such
 * as QuotaExceeded.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using Amazon.SellingPartnerAPIAA;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace SellingPartnerAPI
{
    /// <summary>The settings shared by the three clients, and the request they all send.</summary>
    public class ApiConfiguration
    {
        /// <summary>
        /// One HttpClient shared by every configuration and client in the process.
        /// </summary>
        private static readonly HttpClient Http = new HttpClient();

        public string BasePath { get; set; }

        /// <summary>Sent as x-amz-access-token; when empty, it is exchanged once with AuthorizationCredentials.</summary>
        public string AccessToken { get; set; }

        /// <summary>
        /// Read only when AccessToken is empty at the time of a call. It is then handed to
        /// LWAClient to exchange for a token.
        /// </summary>
        public LWAAuthorizationCredentials AuthorizationCredentials { get; set; }

        public AWSAuthenticationCredentials AuthenticationCredentials { get; set; }

        /// <summary>
        /// Builds the URL, makes sure a token is present, sends the request and reads the JSON
        /// answer into T. For example, pPath "/orders/v0/orders" with MarketplaceIds "A1,B2" and
        /// CreatedAfter null gives ".../orders/v0/orders?MarketplaceIds=A1%2CB2".
        /// </summary>
        internal T Send<T>(HttpMethod pMethod, string pPath, IDictionary<string, string> pQuery = null, object pBody = null)
        {
            // Entries with a null value are dropped, so optional arguments the caller left out
            // never reach the query. Keys and values are percent-escaped, and a comma becomes %2C.
            var vQuery = pQuery?.Where(vP => vP.Value != null).Select(vP => Uri.EscapeDataString(vP.Key) + "=" + Uri.EscapeDataString(vP.Value)).ToList();
            // A null or empty query adds no "?" at all.
            var vUrl = BasePath.TrimEnd('/') + pPath + (vQuery != null && vQuery.Count > 0 ? "?" + string.Join("&", vQuery) : string.Empty);
            // The token is fetched on the first call and stored back into AccessToken. Later calls
            // through this configuration reuse it, and so does every client built on the same
            // instance.
            if (string.IsNullOrEmpty(AccessToken))
                AccessToken = new LWAClient(AuthorizationCredentials).GetAccessToken();

            using (var vRequest = new HttpRequestMessage(pMethod, vUrl))
            {
                vRequest.Headers.Add("x-amz-access-token", AccessToken);
                // A body is sent only when one is given. The GET calls pass none, while
                // CreateRestrictedDataToken passes its request, serialized under the JsonProperty
                // names of the model.
                if (pBody != null)
                    vRequest.Content = new StringContent(JsonConvert.SerializeObject(pBody), Encoding.UTF8, "application/json");
                // GetAwaiter().GetResult() blocks the calling thread until the answer has arrived.
                using (var vResponse = Http.SendAsync(vRequest).GetAwaiter().GetResult())
                {
                    // The body is read before the status check, so an error answer can put it in
                    // the exception message.
                    var vContent = vResponse.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    // Any non-success status throws here, so the caller never gets a partly filled
                    // model for a failed call.
                    if (!vResponse.IsSuccessStatusCode)
                        throw new HttpRequestException("Error calling " + pPath + ": " + vContent);
                    // Json.NET matches members without JsonProperty by name, ignoring case, so the
                    // service's camelCase fields fill these PascalCase properties. Unknown fields
                    // are skipped.
                    return JsonConvert.DeserializeObject<T>(vContent);
                }
            }
        }

        /// <summary>
        /// Converts to UTC, then writes whole seconds with a Z; fractional seconds are dropped. A
        /// null date stays null, so Send leaves its query key out.
        /// </summary>
        internal static string IsoDate(DateTime? pDate) => pDate?.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
    }

    /// <summary>The builder of each client: the credentials go into a new configuration that Build hands to the client.</summary>
    public class ApiBuilder<TConfiguration, TApi> where TConfiguration : ApiConfiguration, new()
    {
        /// <summary>
        /// Each setter writes into this one instance, and Build hands it to the client. Calling
        /// Build twice gives two clients that share one configuration and its token.
        /// </summary>
        private readonly TConfiguration mConfiguration = new TConfiguration();
        /// <summary>
        /// Supplied by each client's Builder subclass, which calls the client's constructor.
        /// </summary>
        private readonly Func<TConfiguration, TApi> mCreate;

        protected ApiBuilder(Func<TConfiguration, TApi> pCreate)
        {
            mCreate = pCreate;
        }

        /// <summary>
        /// Returns the builder itself, so the setters can be chained before Build.
        /// </summary>
        public ApiBuilder<TConfiguration, TApi> SetAWSAuthenticationCredentials(AWSAuthenticationCredentials pCredentials)
        {
            mConfiguration.AuthenticationCredentials = pCredentials;
            return this;
        }

        public ApiBuilder<TConfiguration, TApi> SetLWAAuthorizationCredentials(LWAAuthorizationCredentials pCredentials)
        {
            mConfiguration.AuthorizationCredentials = pCredentials;
            return this;
        }

        public TApi Build() => mCreate(mConfiguration);
    }

    /// <summary>Named by the interfaces in SelteFen.cs, which no client implements.</summary>
    public class ApiResponse<T>
    {
    }
}

namespace SellingPartnerAPI.FinanceAPI.Client
{
    public class Configuration : ApiConfiguration
    {
    }
}

namespace SellingPartnerAPI.FinanceAPI.Api
{
    using SellingPartnerAPI.FinanceAPI.Client;
    using SellingPartnerAPI.FinanceAPI.Model;

    public class DefaultApi
    {
        public DefaultApi(Configuration pConfiguration)
        {
            Configuration = pConfiguration;
        }

        public Configuration Configuration { get; set; }

        /// <summary>One page of the financial events posted in the period; NextToken asks for the next.</summary>
        public ListFinancialEventsResponse ListFinancialEvents(int? maxResultsPerPage = null, DateTime? postedAfter = null, DateTime? postedBefore = null, string nextToken = null)
        {
            // The query keys are spelled as the service expects. maxResultsPerPage is formatted
            // with the invariant culture. To page, pass Payload.NextToken back in nextToken until
            // the answer carries none.
            return Configuration.Send<ListFinancialEventsResponse>(HttpMethod.Get, "/finances/v0/financialEvents", new Dictionary<string, string>
            {
                { "MaxResultsPerPage", maxResultsPerPage?.ToString(CultureInfo.InvariantCulture) },
                { "PostedAfter", ApiConfiguration.IsoDate(postedAfter) },
                { "PostedBefore", ApiConfiguration.IsoDate(postedBefore) },
                { "NextToken", nextToken }
            });
        }

        public class Builder : ApiBuilder<Configuration, DefaultApi>
        {
            /// <summary>
            /// Used as new DefaultApi.Builder().SetLWAAuthorizationCredentials(c).Build().
            /// </summary>
            public Builder() : base(pConfiguration => new DefaultApi(pConfiguration))
            {
            }
        }
    }
}

namespace SellingPartnerAPI.FinanceAPI.Model
{
    public class ListFinancialEventsResponse
    {
        public ListFinancialEventsPayload Payload { get; set; }
    }

    public class ListFinancialEventsPayload
    {
        public string NextToken { get; set; }
        public FinancialEvents FinancialEvents { get; set; }
    }

    public class FinancialEvents
    {
        /// <summary>
        /// Only shipment events are modelled; other event lists in the answer are skipped when it
        /// is read. The list is null when the answer has none.
        /// </summary>
        public List<ShipmentEvent> ShipmentEventList { get; set; }
    }

    public class ShipmentEvent
    {
        public string AmazonOrderId { get; set; }
        public List<ShipmentItem> ShipmentItemList { get; set; }
    }

    public class ShipmentItem
    {
        public List<FeeComponent> ItemFeeList { get; set; }
    }

    public class FeeComponent
    {
        public string FeeType { get; set; }
        public Currency FeeAmount { get; set; }
    }

    public class Currency
    {
        /// <summary>
        /// Nullable, so an absent amount stays null instead of becoming 0.
        /// </summary>
        public decimal? CurrencyAmount { get; set; }
    }

    /// <summary>Named by IDefaultApi; the program lists no event groups.</summary>
    public class ListFinancialEventGroupsResponse
    {
    }
}

namespace SellingPartnerAPI.OrderAPI.Client
{
    public class Configuration : ApiConfiguration
    {
    }
}

namespace SellingPartnerAPI.OrderAPI.Model
{
    public class GetOrdersResponse
    {
        public OrdersList Payload { get; set; }
    }

    public class OrdersList
    {
        public List<Order> Orders { get; set; }
        public string NextToken { get; set; }
    }

    public class Order
    {
        public string AmazonOrderId { get; set; }
        /// <summary>ISO 8601 text, as the service sends it.</summary>
        public string PurchaseDate { get; set; }
        /// <summary>
        /// Kept as text like PurchaseDate, so parsing and time zones are left to the reader.
        /// </summary>
        public string LastUpdateDate { get; set; }
        public string OrderStatus { get; set; }
        public string OrderType { get; set; }
        public string MarketplaceId { get; set; }
        /// <summary>
        /// The amount comes as text (see Money.Amount); readers must parse it with a point as
        /// decimal separator.
        /// </summary>
        public Money OrderTotal { get; set; }
        /// <summary>
        /// Restricted data: it may come back empty unless the call used a restricted data token
        /// from TokensApi.
        /// </summary>
        public BuyerInfo BuyerInfo { get; set; }
        public Address ShippingAddress { get; set; }
    }

    public class Money
    {
        /// <summary>A decimal number as text with a point, e.g. "12.50".</summary>
        public string Amount { get; set; }
    }

    public class BuyerInfo
    {
        public string BuyerEmail { get; set; }
        public string BuyerName { get; set; }
    }

    public class Address
    {
        public string Name { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string AddressLine3 { get; set; }
        public string City { get; set; }
        public string PostalCode { get; set; }
        public string CountryCode { get; set; }
    }

    public class GetOrderItemsResponse
    {
        public OrderItemsList Payload { get; set; }
    }

    public class OrderItemsList
    {
        public List<OrderItem> OrderItems { get; set; }
        public string NextToken { get; set; }
    }

    public class OrderItem
    {
        public string ASIN { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Not nullable, so a missing quantity reads as 0.
        /// </summary>
        public int QuantityOrdered { get; set; }
        public Money ItemPrice { get; set; }
        public Money ShippingPrice { get; set; }
    }
}

namespace SelteFen.API.AmazonAPI.SP_API.OrderAPI.Api
{
    using SellingPartnerAPI;
    using SellingPartnerAPI.OrderAPI.Client;
    using SellingPartnerAPI.OrderAPI.Model;

    public class OrdersV0Api
    {
        public OrdersV0Api(Configuration pConfiguration)
        {
            Configuration = pConfiguration;
        }

        public Configuration Configuration { get; set; }

        /// <summary>One page of the orders created in the period in the given marketplaces; NextToken asks for the next.</summary>
        public GetOrdersResponse GetOrders(List<string> marketplaceIds, string createdAfter = null, string createdBefore = null, string nextToken = null)
        {
            // A null list is joined to an empty string, which is not null, so "MarketplaceIds=" is
            // still sent. createdAfter and createdBefore go out as given, so they must already be
            // ISO text; the finance client instead formats DateTime values itself.
            return Configuration.Send<GetOrdersResponse>(HttpMethod.Get, "/orders/v0/orders", new Dictionary<string, string>
            {
                { "MarketplaceIds", string.Join(",", marketplaceIds ?? new List<string>()) },
                { "CreatedAfter", createdAfter },
                { "CreatedBefore", createdBefore },
                { "NextToken", nextToken }
            });
        }

        public GetOrderItemsResponse GetOrderItems(string orderId, string nextToken = null)
        {
            // The order id is escaped into the path. A null id makes Uri.EscapeDataString throw
            // ArgumentNullException before any request is sent.
            return Configuration.Send<GetOrderItemsResponse>(HttpMethod.Get, "/orders/v0/orders/" + Uri.EscapeDataString(orderId) + "/orderItems",
                new Dictionary<string, string> { { "NextToken", nextToken } });
        }

        public class Builder : ApiBuilder<Configuration, OrdersV0Api>
        {
            public Builder() : base(pConfiguration => new OrdersV0Api(pConfiguration))
            {
            }
        }
    }
}

namespace SellingPartnerAPI.TokenAPI.Client
{
    public class Configuration : ApiConfiguration
    {
    }
}

namespace SellingPartnerAPI.TokenAPI.Api
{
    using SellingPartnerAPI.TokenAPI.Client;
    using SellingPartnerAPI.TokenAPI.Model;

    public class TokensApi
    {
        public TokensApi(Configuration pConfiguration)
        {
            Configuration = pConfiguration;
        }

        public Configuration Configuration { get; set; }

        /// <summary>A token that opens the restricted data (buyer, address) of the resources named in the request.</summary>
        public CreateRestrictedDataTokenResponse CreateRestrictedDataToken(CreateRestrictedDataTokenRequest body)
        {
            // POST with no query; the request object becomes the JSON body. The returned token
            // replaces AccessToken for the calls that read restricted data.
            return Configuration.Send<CreateRestrictedDataTokenResponse>(HttpMethod.Post, "/tokens/2021-03-01/restrictedDataToken", null, body);
        }

        public class Builder : ApiBuilder<Configuration, TokensApi>
        {
            public Builder() : base(pConfiguration => new TokensApi(pConfiguration))
            {
            }
        }
    }
}

namespace SellingPartnerAPI.TokenAPI.Model
{
    public class CreateRestrictedDataTokenRequest
    {
        public CreateRestrictedDataTokenRequest(string targetApplication = null, List<RestrictedResource> restrictedResources = null)
        {
            TargetApplication = targetApplication;
            RestrictedResources = restrictedResources;
        }

        /// <summary>
        /// Left out of the JSON when null.
        /// </summary>
        [JsonProperty("targetApplication", NullValueHandling = NullValueHandling.Ignore)]
        public string TargetApplication { get; set; }

        /// <summary>
        /// Always written, even when null.
        /// </summary>
        [JsonProperty("restrictedResources")]
        public List<RestrictedResource> RestrictedResources { get; set; }
    }

    public class RestrictedResource
    {
        /// <summary>
        /// With StringEnumConverter the method is written as the text "GET" instead of its number
        /// 0.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum MethodEnum
        {
            GET
        }

        public RestrictedResource(MethodEnum method, string path, List<string> dataElements = null)
        {
            Method = method;
            Path = path;
            DataElements = dataElements;
        }

        [JsonProperty("method")]
        public MethodEnum Method { get; set; }

        [JsonProperty("path")]
        public string Path { get; set; }

        /// <summary>
        /// Left out of the JSON when null.
        /// </summary>
        [JsonProperty("dataElements", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> DataElements { get; set; }
    }

    public class CreateRestrictedDataTokenResponse
    {
        /// <summary>
        /// Mapped from the service's camelCase name; it is null if the answer lacks the field.
        /// </summary>
        [JsonProperty("restrictedDataToken")]
        public string RestrictedDataToken { get; set; }
    }
}
