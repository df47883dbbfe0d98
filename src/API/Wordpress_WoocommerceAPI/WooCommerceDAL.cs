/*
 * Builds a WooCommerceNET client from the user settings and pulls orders, customers, products with
 * their variations, tax rates and tax classes from the shop's version 3 REST API. Every fetch
 * method first calls CreateService, which resets the shared TotalRows and PageCount counters.
 * ResponseFilter then refreshes TotalRows from the total-count header of every response, and each
 * paging loop keeps requesting the next page until its collected list reaches that total or a page
 * comes back empty. Progress
 * strings go to an optional IProgress before each further page and once at the end. The meta
 * helpers read single values from the v2 meta lists; those types are aliased next to the v3 entity
 * types because both namespaces are imported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using SelteFen.AppDataSettings;
using WooCommerceNET;
using WooCommerceNET.WooCommerce.v2;
using WooCommerceNET.WooCommerce.v3;
using Customer = WooCommerceNET.WooCommerce.v3.Customer;
using Order = WooCommerceNET.WooCommerce.v3.Order;
using Product = WooCommerceNET.WooCommerce.v3.Product;
using Variation = WooCommerceNET.WooCommerce.v3.Variation;
using TaxRate = WooCommerceNET.WooCommerce.v3.TaxRate;
using TaxClass = WooCommerceNET.WooCommerce.v3.TaxClass;
using WCObject = WooCommerceNET.WooCommerce.v3.WCObject;
using CustomerMeta = WooCommerceNET.WooCommerce.v2.CustomerMeta;
using OrderMeta = WooCommerceNET.WooCommerce.v2.OrderMeta;

namespace SelteFen.API.Wordpress_WoocommerceAPI
{
    /// <summary>
    /// Static throughout, and stateless except for the two counters below, which every fetch method
    /// reads and CreateService resets.
    /// </summary>
    public static class WooCommerceDAL
    {
        public const string WooCommerceCustomerGruppe = "WooCommerce";

        public const string WooCommerceTaxStatus_None = "none";
        public const string WooCommerceTaxStatus_Shipping = "shipping";

        public const string WooCommerceOrderStatus_Completed = "completed";
        /// <summary>
        /// Meta keys as stored in customer or order meta data. The helpers below compare keys with
        /// ordinal, case-sensitive equality, so exact spelling, spaces and the leading underscore
        /// all matter.
        /// </summary>
        public const string Salutation = "_billing_title";
        public const string VatNumber = "_billing_vat_id";
        public const string VatNumber2 = "VAT Number";

        /// <summary>
        /// Header names the WordPress REST API uses to report the total item count and the page
        /// count of a paged collection.
        /// </summary>
        private const string XWpTotal = "X-WP-Total";
        private const string XWpTotalpages = "X-WP-TotalPages";

        /// <summary>
        /// Item total from the most recent response that carried X-WP-Total, and the value the
        /// paging loops compare their collected count against. CreateService sets it to 0, so if no
        /// response carries the header, no loop ever asks for a second page.
        /// </summary>
        public static int TotalRows;
        /// <summary>
        /// Page total from X-WP-TotalPages, refreshed the same way; the fetch methods here stop on
        /// TotalRows instead.
        /// </summary>
        public static int PageCount;

        /// <summary>
        /// Reads key, secret and site address from UserSettings on every call, so changed settings
        /// take effect on the next fetch.
        /// </summary>
        public static WCObject CreateService()
        {
            // Clearing the counters stops a total left from an earlier fetch from steering the
            // next paging loop.
            TotalRows = 0;
            PageCount = 0;

            var vWooCommerceUserKey = UserSettings.WooCommerceUserKey;
            var vWooCommerceUserSecret = UserSettings.WooCommerceUserSecret;
            var vWooCommerceWebsiteUrl = UserSettings.WooCommerceWebsiteUrl;

            // Appends the v3 REST path and adds a separating slash only when the address lacks
            // one, so a base with or without a trailing slash yields the same endpoint. A null
            // address falls to the else branch and interpolates as empty.
            if (vWooCommerceWebsiteUrl is { } && vWooCommerceWebsiteUrl.EndsWith("/"))
                vWooCommerceWebsiteUrl = $"{vWooCommerceWebsiteUrl}wp-json/wc/v3/";
            else
                vWooCommerceWebsiteUrl = $"{vWooCommerceWebsiteUrl}/wp-json/wc/v3/";

            // RequestFilter and ResponseFilter are passed as the per-request and per-response
            // hooks; the response hook is what fills TotalRows for the loops.
            var vRestAPI = new RestAPI(vWooCommerceWebsiteUrl, vWooCommerceUserKey, vWooCommerceUserSecret, true, null, null, RequestFilter, ResponseFilter);
            var vServ = new WCObject(vRestAPI);

            return vServ;
        }

        /// <summary>
        /// Returns every order within the optional after/before bounds, or an empty list when the
        /// client has no order endpoint.
        /// </summary>
        public static async Task<List<Order>> GetOrders(DateTime? pDateFrom = null, DateTime? pDateTo = null, IProgress<string> pProgress = null)
        {
            var vAllOrders = new List<Order>();

            var vService = CreateService();
            // Pages hold 100 entries; the page entry is overwritten in place for every later
            // request.
            var vParameters = new Dictionary<string, string>
                                  {
                                      { "per_page", "100" },
                                      { "page", "1" }
                                  };

            // The literal T separates date and time, and no offset is appended, so the value is
            // sent as the DateTime holds it whatever its Kind.
            if (pDateFrom.HasValue)
                vParameters.Add("after", pDateFrom.Value.ToString("yyyy-MM-ddTHH:mm:ss"));
            if (pDateTo.HasValue)
                vParameters.Add("before", pDateTo.Value.ToString("yyyy-MM-ddTHH:mm:ss"));

            if (vService?.Order is { })
            {
                vAllOrders = await vService.Order.GetAll(vParameters);
                // With X-WP-Total at 250, the first call gives 100 rows; pages 2 and 3 raise the
                // count to 200 and 250, and then the loop ends.
                while (vAllOrders.Count < TotalRows)
                {
                    // Page numbers are kept as strings in the parameter map, so the next page
                    // number is parsed, incremented and written back.
                    vParameters["page"] = (int.Parse(vParameters["page"]) + 1).ToString();
                    // Reports the count already held, for example 100 / 250 before page 2 and 200
                    // / 250 before page 3.
                    pProgress?.Report(GetOrderString(vAllOrders.Count, TotalRows));
                    var vOrders = await vService.Order.GetAll(vParameters);
                    if (vOrders.Count == 0)
                        break;
                    vAllOrders.AddRange(vOrders);
                }

                // Final report, for example 250 / 250; it is also the only report when everything
                // fits on the first page.
                pProgress?.Report(GetOrderString(vAllOrders.Count, TotalRows));
            }

            return vAllOrders;
        }

        /// <summary>
        /// Works in two phases: first it loads all products page by page, then it asks for each
        /// product's variations and stores them under that product object as the dictionary key.
        /// </summary>
        public static async Task<Dictionary<Product, List<Variation>>> GetProductsWithVariations(IProgress<string> pProgress = null)
        {
            var vProductWithVariations = new Dictionary<Product, List<Variation>>();
            var vAllProducts = new List<Product>();
            var vService = CreateService();
            var vParameters = new Dictionary<string, string>
                                  {
                                      { "per_page", "100" },
                                      { "page", "1" }
                                  };

            if (vService is not null)
            {
                vAllProducts = await vService.Product.GetAll(vParameters);
                while (vAllProducts.Count < TotalRows)
                {
                    vParameters["page"] = (int.Parse(vParameters["page"]) + 1).ToString();
                    pProgress?.Report(GetProductString(vAllProducts.Count, TotalRows));
                    var vProductsRest = await vService.Product.GetAll(vParameters);
                    if (vProductsRest.Count == 0)
                        break;
                    vAllProducts.AddRange(vProductsRest);
                }

                pProgress?.Report(GetProductString(vAllProducts.Count, TotalRows));
            }

            // A fresh client resets TotalRows, so the product total no longer drives the variation
            // loops; the new map uses the same paging.
            vService = CreateService();
            vParameters = new Dictionary<string, string>
                              {
                                  { "per_page", "100" },
                                  { "page", "1" }
                              };

            pProgress?.Report(AppDataSettings.Localization.AppSettings.ProduktVariationenWerdenAbgerufen);

            if (vService is { })
            {
                // Every product gets an entry, and products with no variation ids get an empty
                // list, so the result has one key per fetched product.
                for (var vIndex = 0; vIndex < vAllProducts.Count; vIndex++)
                {
                    var vProduct = vAllProducts[vIndex];
                    var vVariations = new List<Variation>();

                    if (vProduct.variations.Count > 0)
                    {
                        // The parameter map is shared across products, so the page must go back to
                        // 1 before each product's first variation request.
                        vParameters["page"] = "1";
                        vVariations = await vService.Product.Variations.GetAll(vProduct.id, vParameters);
                        // At this point TotalRows holds the variation total of the current
                        // product, set by the response to the request just made.
                        while (vVariations.Count < TotalRows)
                        {
                            vParameters["page"] = (int.Parse(vParameters["page"]) + 1).ToString();
                            pProgress?.Report(GetProductString(vIndex, vAllProducts.Count));
                            var vProductVariationsRest = await vService.Product.Variations.GetAll(vProduct.id, vParameters);
                            if (vProductVariationsRest.Count == 0)
                                break;
                            vVariations.AddRange(vProductVariationsRest);
                        }
                    }

                    vProductWithVariations.Add(vProduct, vVariations);
                }
            }

            return vProductWithVariations;
        }

        /// <summary>
        /// Uses the same paging as the order fetch but reports no progress.
        /// </summary>
        public static async Task<List<TaxRate>> GetTaxRates()
        {
            var vTaxRates = new List<TaxRate>();

            var vService = CreateService();
            var vParameters = new Dictionary<string, string>
                                  {
                                      { "per_page", "100" },
                                      { "page", "1" }
                                  };

            if (vService is not null)
            {
                vTaxRates = await vService.TaxRate.GetAll(vParameters);
                while (vTaxRates.Count < TotalRows)
                {
                    vParameters["page"] = (int.Parse(vParameters["page"]) + 1).ToString();
                    var vTaxRatesRest = await vService.TaxRate.GetAll(vParameters);
                    if (vTaxRatesRest.Count == 0)
                        break;
                    vTaxRates.AddRange(vTaxRatesRest);
                }
            }

            return vTaxRates;
        }

        public static async Task<List<TaxClass>> GetTaxClasses()
        {
            var vTaxClasses = new List<TaxClass>();

            var vService = CreateService();
            var vParameters = new Dictionary<string, string>
                                  {
                                      { "per_page", "100" },
                                      { "page", "1" }
                                  };

            // Sends one request, so the result is whatever the first page of up to 100 entries
            // returns.
            if (vService != null)
                vTaxClasses = await vService.TaxClass.GetAll(vParameters);

            return vTaxClasses;
        }

        /// <summary>
        /// Uses the same paging pattern as GetOrders and reports customer counts.
        /// </summary>
        public static async Task<List<Customer>> GetCustomers(IProgress<string> pProgress = null)
        {
            var vAllCustomers = new List<Customer>();
            var vService = CreateService();
            var vParameters = new Dictionary<string, string>
                                  {
                                      { "per_page", "100" },
                                      { "page", "1" }
                                  };

            if (vService?.Customer is { })
            {
                vAllCustomers = await vService.Customer.GetAll(vParameters);
                while (vAllCustomers.Count < TotalRows)
                {
                    vParameters["page"] = (int.Parse(vParameters["page"]) + 1).ToString();
                    pProgress?.Report(GetCustomerString(vAllCustomers.Count, TotalRows));
                    var vCustomers = await vService.Customer.GetAll(vParameters);
                    if (vCustomers.Count == 0)
                        break;
                    vAllCustomers.AddRange(vCustomers);
                }

                pProgress?.Report(GetCustomerString(vAllCustomers.Count, TotalRows));
            }

            return vAllCustomers;
        }

        /// <summary>
        /// Looks a customer up with the API's email filter and returns the first match. It returns
        /// null when nothing matches, when the customer endpoint is missing or when the result
        /// itself is null.
        /// </summary>
        public static async Task<Customer> GetCustomer(string pEmail, IProgress<string> pProgress = null)
        {
            Customer vCustomer = null;
            var vService = CreateService();
            var vParameters = new Dictionary<string, string>
                                  {
                                      { "email", pEmail }
                                  };

            if (vService?.Customer is { })
            {
                var vCustomers = await vService.Customer.GetAll(vParameters);

                if (vCustomers is { })
                    vCustomer = vCustomers.FirstOrDefault();
            }

            return vCustomer;
        }

        #region Funktionen

        /// <summary>
        /// Runs on every outgoing request and sets a fixed User-Agent.
        /// </summary>
        private static void RequestFilter(HttpWebRequest pRequest)
        {
            pRequest.UserAgent = "EasyFirma 3";
        }

        /// <summary>
        /// Runs on every response. A header is read only when present, so an absent header leaves
        /// the previous value, which is 0 right after CreateService. int.Parse throws if the header
        /// value is not numeric.
        /// </summary>
        private static void ResponseFilter(HttpWebResponse pResponse)
        {
            if (pResponse.Headers.AllKeys.Contains(XWpTotal))
                TotalRows = int.Parse(pResponse.Headers[XWpTotal]);

            if (pResponse.Headers.AllKeys.Contains(XWpTotalpages))
                PageCount = int.Parse(pResponse.Headers[XWpTotalpages]);
        }

        /// <summary>
        /// Turns the counts into text such as 200 / 250 and inserts it as argument 0 of the
        /// localized orders message.
        /// </summary>
        private static string GetOrderString(int pReadyRows, int pTotalRows)
        {
            var vText = string.Format("{0} / {1}", pReadyRows, pTotalRows);
            return string.Format(AppDataSettings.Localization.AppSettings._0OrdersHasBeenFetchedSuccessfully, vText);
        }

        /// <summary>
        /// Same text layout as GetOrderString, inserted into the localized products message.
        /// </summary>
        private static string GetProductString(int pReadyRows, int pTotalRows)
        {
            var vText = string.Format("{0} / {1}", pReadyRows, pTotalRows);
            return string.Format(AppDataSettings.Localization.AppSettings._0ProdukteWurdenErfolgreichAbgerufen, vText);
        }

        /// <summary>
        /// Same text layout as GetOrderString, inserted into the localized customers message.
        /// </summary>
        private static string GetCustomerString(int pReadyRows, int pTotalRows)
        {
            var vText = string.Format("{0} / {1}", pReadyRows, pTotalRows);
            return string.Format(AppDataSettings.Localization.AppSettings._0KundenWurdenErfolgreichAbgerufen, vText);
        }

        /// <summary>
        /// Scans the list in order and returns the first entry whose key equals pKey, as its
        /// value's ToString. It returns null for a null list, a missing key or a null value; a
        /// later entry with the same key is never reached.
        /// </summary>
        public static string GetCustomerMetaIfExists(List<CustomerMeta> pCustomerMetaData, string pKey)
        {
            if (pCustomerMetaData is { })
                foreach (var vCustomerMeta in pCustomerMetaData)
                    if (vCustomerMeta.key == pKey)
                        return vCustomerMeta.value?.ToString();

            return null;
        }

        /// <summary>
        /// Performs the same first-match lookup over a list of OrderMeta entries.
        /// </summary>
        public static string GetOrderMetaIfExists(List<OrderMeta> pOrderMetaData, string pKey)
        {
            if (pOrderMetaData is { })
                foreach (var vOrderMeta in pOrderMetaData)
                    if (vOrderMeta.key == pKey)
                        return vOrderMeta.value?.ToString();

            return null;
        }

        /// <summary>
        /// Maps the code "1" to "Herr" and "2" to "Frau"; any other value, including null, gives
        /// null.
        /// </summary>
        public static string MapAnrede(string pAnrede)
        {
            string vResult = null;

            if (pAnrede == "1")
                vResult = "Herr";

            else if (pAnrede == "2")
                vResult = "Frau";

            return vResult;
        }

        #endregion
    }
}
