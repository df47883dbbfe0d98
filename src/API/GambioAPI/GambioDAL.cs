/*
 * Client of a Gambio shop's REST API (api.php/v2, shop version 3.13.1.0), signed in with the
 * shop user's name and password (basic authentication). It pages through orders and products,
 * reads each order of the chosen period in full, reads the customers of those orders in parallel
 * batches of ten, and reads a country by its id. A reply other than success throws with the
 * shop's own message text, so callers can show or recognise it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Gambio;
using Newtonsoft.Json;

namespace SelteFen.API.GambioAPI
{
    public class GambioDAL
    {
        private const int PageSize = 50;
        private const int CustomerBatchSize = 10;

        private readonly HttpClient _httpClient;

        /// <summary>
        /// pUrl is the shop's address, with or without a trailing slash.
        /// </summary>
        public GambioDAL(string pUser, string pPassword, string pUrl)
        {
            _httpClient = new HttpClient { BaseAddress = new Uri($"{(pUrl ?? string.Empty).TrimEnd('/')}/api.php/v2/") };
            var vCredentials = Convert.ToBase64String(Encoding.UTF8.GetBytes($"{pUser}:{pPassword}"));
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", vCredentials);
        }

        /// <summary>
        /// Orders purchased from pDateFrom (inclusive) to pDateTo (exclusive), each read in full
        /// with items, totals and addresses. A missing bound leaves that side open.
        /// </summary>
        public async Task<List<GXOrder>> GetOrdersAsyncv3_13_1_0(DateTime? pDateFrom, DateTime? pDateTo, IProgress<string> pProgress, CancellationTokenSource pCancellationTokenSource)
        {
            var vToken = pCancellationTokenSource?.Token ?? CancellationToken.None;
            var vOrderList = await GetAllPagesAsync<GXOrder>("orders", vToken);

            var vOrderIds = vOrderList
                .Where(pX =>
                {
                    var vDate = ParseDate(pX.PurchaseDate);
                    return (pDateFrom == null || vDate >= pDateFrom) && (pDateTo == null || vDate < pDateTo);
                })
                .Select(pX => pX.Id)
                .ToList();

            var vOrders = new List<GXOrder>();
            foreach (var vOrderId in vOrderIds)
            {
                vToken.ThrowIfCancellationRequested();
                vOrders.Add(await GetAsync<GXOrder>($"orders/{vOrderId}", vToken));
                pProgress?.Report(string.Format(AppDataSettings.Localization.AppSettings._0OrdersHasBeenFetchedSuccessfully, $"{vOrders.Count} / {vOrderIds.Count}"));
            }

            return vOrders;
        }

        /// <summary>
        /// The customers of the given orders, each read once, ten requests at a time. Orders
        /// without a customer id (guest orders) are left out.
        /// </summary>
        public async Task<List<GXCustomer>> GetCustomerv3_13_1_0ByIdForOrdersAsync(List<GXOrder> pOrders, IProgress<string> pProgress, CancellationTokenSource pCancellationTokenSource)
        {
            var vToken = pCancellationTokenSource?.Token ?? CancellationToken.None;
            var vCustomerIds = pOrders
                .Where(pX => pX.Customer?.Id != null)
                .Select(pX => pX.Customer.Id.Value)
                .Distinct()
                .ToList();

            var vCustomers = new List<GXCustomer>();
            for (var vIndex = 0; vIndex < vCustomerIds.Count; vIndex += CustomerBatchSize)
            {
                vToken.ThrowIfCancellationRequested();
                var vBatch = vCustomerIds.Skip(vIndex).Take(CustomerBatchSize)
                    .Select(pId => GetAsync<GXCustomer>($"customers/{pId}", vToken));
                vCustomers.AddRange(await Task.WhenAll(vBatch));
                pProgress?.Report(string.Format(AppDataSettings.Localization.AppSettings._0KundenWurdenErfolgreichAbgerufen, $"{vCustomers.Count} / {vCustomerIds.Count}"));
            }

            return vCustomers;
        }

        public async Task<List<GXProduct>> GetProductsv3_13_1_0Async(CancellationTokenSource pCancellationTokenSource)
        {
            return await GetAllPagesAsync<GXProduct>("products", pCancellationTokenSource?.Token ?? CancellationToken.None);
        }

        public async Task<GXCountry> GetCountryAsync(long pCountryId)
        {
            return await GetAsync<GXCountry>($"countries/{pCountryId}", CancellationToken.None);
        }

        /// <summary>
        /// Asks for page after page until one comes back with fewer entries than a full page.
        /// </summary>
        private async Task<List<T>> GetAllPagesAsync<T>(string pResource, CancellationToken pToken)
        {
            var vAll = new List<T>();
            for (var vPage = 1; ; vPage++)
            {
                pToken.ThrowIfCancellationRequested();
                var vEntries = await GetAsync<List<T>>($"{pResource}?page={vPage}&per_page={PageSize}", pToken) ?? new List<T>();
                vAll.AddRange(vEntries);
                if (vEntries.Count < PageSize)
                {
                    return vAll;
                }
            }
        }

        private async Task<T> GetAsync<T>(string pPath, CancellationToken pToken)
        {
            using (var vResponse = await _httpClient.GetAsync(pPath, pToken))
            {
                var vBody = await vResponse.Content.ReadAsStringAsync();
                if (!vResponse.IsSuccessStatusCode)
                {
                    throw new HttpRequestException($"{(int)vResponse.StatusCode} {vResponse.ReasonPhrase}: {vBody}");
                }

                return JsonConvert.DeserializeObject<T>(vBody);
            }
        }

        /// <summary>
        /// The shop writes dates as "2024-05-06 07:08:09"; an unreadable date gives null, and such
        /// an order falls outside every bounded period.
        /// </summary>
        private static DateTime? ParseDate(string pDate)
        {
            return DateTime.TryParse(pDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out var vDate) ? vDate : (DateTime?)null;
        }
    }
}
